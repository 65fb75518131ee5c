/*
 * Profile fields that AuthBackend serializes for the /user/update call.
 */
using UnityEngine;

public class UpdateProfileRequest
{
    public string userName;

    public string firstName;

    public string lastName;

    public string email;

    public string gender;

    public string locale;
    public string pictureURL;
}
