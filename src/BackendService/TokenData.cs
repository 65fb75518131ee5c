/*
 * Decoded token payload. Json.NET fills each field from the JSON key of the same name, and
 * ToString reports only four of the fields.
 */
namespace BackendService
{
    public class TokenData
    {
        public string userId;
        public long iat;
        public long exp;
        public string locale;
        public string profileImageURL;
        public string name;
        public override string ToString()
        {
            return "userId: " + userId + " iat: " + iat + " exp: " + exp + " locale: " + locale;
        }
    }
}
