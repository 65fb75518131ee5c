/*
 * Login request sent as JSON; the tests fill either userId and pin, or socialContext with data.
 */
using UnityEngine;

namespace BackendService
{
    public class LoginRequest
    {
        public string userId;
        public int? pin;
        public string socialContext;
        public Data data;


        public class Data
        {
            public string socialProfileId;
            public string token;
        }
    }
}
