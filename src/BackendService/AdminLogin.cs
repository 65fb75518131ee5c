/*
 * Serializable request bodies for the admin endpoints. One carries profile details for account
 * creation, and the other a user name and numeric pin for admin login.
 */
using System;

namespace BackendService
{
    [Serializable]
    public class AdminLoginRequest
    {
        public string name;
        public string firstName;
        public string lastName;
        public string email;
        public string pictureURL;
        public string gender;
        public string locale;

        public AdminLoginRequest()
        {

        }

        /// <summary>
        /// Parameter order differs from field order: gender and locale come before pictureURL.
        /// </summary>
        public AdminLoginRequest(string name, string firstName, string lastName, string email,
            string gender, string locale, string pictureURL)
        {
            this.name = name;
            this.firstName = firstName;
            this.lastName = lastName;
            this.email = email;
            this.pictureURL = pictureURL;
            this.gender = gender;
            this.locale = locale;
        }
    }

    [Serializable]
    public class LoginAdminRequest
    {
        public string userName;
        public int pin;
    }
}
