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
            string userAsJSON = "{\"userId\":\"" + Esc(userId) + "\",\"pin\":\"" + pin + "\",\"socialContext\":\"" + Esc(socialContext) + "\",\"data\":{\"socialProfileId\":\"" + Esc(socialProfileId) + "\",\"name\":\"" + Esc(userName) + "\"," +
            (firstName != null ? "\"firstName\":\"" + Esc(firstName) + "\"," : string.Empty) +
            (lastName != null ? "\"lastName\":\"" + Esc(lastName) + "\"," : string.Empty) +
            (email != null ? "\"email\":\"" + Esc(email) + "\"," : string.Empty) +
            (profileLink != null ? "\"profileLink\":\"" + Esc(profileLink) + "\"," : string.Empty) +
            "\"pictureURL\":\"" + Esc(pictureURL) + "\"," +
            (gender != null ? "\"gender\":\"" + Esc(gender) + "\"," : string.Empty) +
            (locale != null ? "\"locale\":\"" + Esc(locale) + "\"," : string.Empty) +
            "\"token\":\"" + Esc(token) + "\"}}";
            return userAsJSON;
        }

        private static string Esc(string s)
        {
            if (s == null) return string.Empty;
            var sb = new System.Text.StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.ToString();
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
