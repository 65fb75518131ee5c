/*
 * Reply holding a user id and a version; only Version is exposed to callers.
 */
using UnityEngine;

namespace Teldator.Backend.Response
{
    public class GetVersionResponse : Response
    {
        [SerializeField] private string userId;
        [SerializeField] private string version;

        public string Version => version;
    }
}
