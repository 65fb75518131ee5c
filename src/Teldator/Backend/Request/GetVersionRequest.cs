/*
 * Request body holding only the user id, set by the constructor.
 */
using UnityEngine;

namespace Teldator.Backend.Request
{
    public class GetVersionRequest : Request
    {
        [SerializeField] private string userId;

        public GetVersionRequest(string userId) : base()
        {
            this.userId = userId;
        }
    }
}
