/*
 * Social data that AuthBackend serializes for the /user/updateSocialData call.
 */
using UnityEngine;

namespace BackendService
{
    public class UpdateSocialDataRequest
    {
        public string socialContext;
        public string socialProfileId;
        public string profileURL;
        public string pictureURL;
        public string token;
    }
}
