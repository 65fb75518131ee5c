/*
 * Reply to a set-version request; only the version is exposed.
 */
using UnityEngine;

namespace Teldator.Backend.Response
{
	public class SetVersionResponse : Response
	{
        [SerializeField] private string userId;
        [SerializeField] private string version;

        public string Version => version;
    }
}
