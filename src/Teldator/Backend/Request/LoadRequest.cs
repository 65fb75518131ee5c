/*
 * Request body for loading user data, holding only the user id.
 */
using UnityEngine;

namespace Teldator.Backend.Request
{
	public class LoadRequest : Request
	{
        [SerializeField] private string userId;

        public LoadRequest(string userId) : base()
        {
            this.userId = userId;
        }
    }
}
