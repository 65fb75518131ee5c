/*
 * Profile answer wrapping one user record whose string fields are named as the server's JSON sends
 * them.
 */
using UnityEngine;

namespace BackendService
{
    [System.Serializable]
    public class GetProfileResponse : BaseResponse
    {
        public ResponseUserDocument user;
    }

    [System.Serializable]
    public class ResponseUserDocument
    {
        public string _id;
        public string socialProfileId;
        public string userName;
        public string profileImageURL;
        public string socialContext;
        public string profileLink;
        public string lastLogin;

        /// <summary>
        /// Builds one line of debug text; null fields add nothing, so an empty record still prints
        /// all its labels.
        /// </summary>
        public override string ToString()
        {
            return this._id + " socialContext: " + this.socialContext +" profilId: " + this.socialProfileId + " name: " + this.userName + " img: " + this.profileImageURL + " profilLing: " + this.profileLink + " lastLogin: " + this.lastLogin;
        }
    }

}
