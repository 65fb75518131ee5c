/*
 * Serializable record for one banned user, with its ids, ban time, social context and email.
 */
using System;

namespace BackendService
{
    [Serializable]
    public class BannedUserResponse
    {
        public string _id;
        public string userId;
        public long banTime;
        public string socialContext;
        public string socialProfileId;
        public string email;
    }
}
