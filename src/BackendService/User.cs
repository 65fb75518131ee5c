using UnityEngine;

namespace BackendService
{
    [System.Serializable]
    public class User
    {
        /// <summary>
        /// Private, so it is set only through the constructor, yet it still goes into
        /// CreateDataJson.
        /// </summary>
        private string userId;
        public string socialContext;
        public int? pin;
        public string socialProfileId;
        public string userName;
        public string firstName;
        public string lastName;
        public string email;
        public string profileLink;
        public string pictureURL;
        public string gender;
        public string locale;
        public string token;

        public User() { }

        public User(string userId, int? pin, string socialContext, string socialProfileId, string userName, string firstName, string lastName, string email, string gender, string locale, string pictureURL, string profileLink, string token)
        {
            this.userId = userId;
            this.pin = pin;
            this.socialContext = socialContext;
            this.socialProfileId = socialProfileId;
            this.userName = userName;
            this.firstName = firstName;
            this.lastName = lastName;
            this.email = email;
            this.profileLink = profileLink;
            this.pictureURL = pictureURL;
            this.gender = gender;
            this.locale = locale;
            this.token = token;
        }

        /// <summary>
        /// JSON built by hand: string values are escaped, so a quote in any field stays inside its value.
        /// pin is written as a string, for example "pin":"53211", and an empty pin gives "".
        /// pictureURL and token are always written, as "" when null. Every optional field ends with
        /// a comma, and token always comes last, which keeps the object valid.
        /// </summary>
        public string CreateDataJson()
        {
            string userAsJSON = "{\"userId\":\"" + escape(userId) + "\",\"pin\":\"" + pin + "\",\"socialContext\":\"" + escape(socialContext) + "\",\"data\":{\"socialProfileId\":\"" + escape(socialProfileId) + "\",\"name\":\"" + escape(userName) + "\"," +
            (firstName != null ? "\"firstName\":\"" + escape(firstName) + "\"," : string.Empty) +
            (lastName != null ? "\"lastName\":\"" + escape(lastName) + "\"," : string.Empty) +
            (email != null ? "\"email\":\"" + escape(email) + "\"," : string.Empty) +
            (profileLink != null ? "\"profileLink\":\"" + escape(profileLink) + "\"," : string.Empty) +
            "\"pictureURL\":\"" + escape(pictureURL) + "\"," +
            (gender != null ? "\"gender\":\"" + escape(gender) + "\"," : string.Empty) +
            (locale != null ? "\"locale\":\"" + escape(locale) + "\"," : string.Empty) +
            "\"token\":\"" + escape(token) + "\"}}";
            return userAsJSON;
        }

        /// <summary>
        /// The value as Newtonsoft writes a JSON string, without its quotes; null gives "".
        /// </summary>
        private static string escape(string value)
        {
            string quoted = Newtonsoft.Json.JsonConvert.ToString(value ?? string.Empty);
            return quoted.Substring(1, quoted.Length - 2);
        }


        /// <summary>
        /// Includes the token in plain text, so the output carries the credential.
        /// </summary>
        public override string ToString()
        {
            return "userId:" + userId + " pin:" + pin + " socialContext:" + socialContext + "  socialProfileId:" + socialProfileId + " name:" + userName + 
            (firstName != null ? " firstName:" + firstName : string.Empty) +
            (lastName != null ? " lastName:" + lastName  : string.Empty) +
            (email != null ? " email:" + email : string.Empty) +
            (profileLink != null ? " profileLink:" + profileLink : string.Empty) +
            " pictureURL:" + pictureURL +
             (gender != null ? " gender:" + gender : string.Empty) +
             (locale != null ? " locale:" + locale : string.Empty) +
             " token:" + token;
        }
    }
}
