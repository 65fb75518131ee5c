/*
 * Request body pairing the user id with the app version string, as built by
 * UserController.SetVersion.
 */
using UnityEngine;

namespace Teldator.Backend.Request
{
	public class SetVersionRequest : Request
	{
        [SerializeField] private string userId;
        [SerializeField] private string version;

        public SetVersionRequest(string userId, string version) : base()
        {
            this.userId = userId;
            this.version = version;
        }
    }
}
