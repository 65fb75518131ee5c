/*
 * Reply to a load request; only the data string is exposed.
 */
using UnityEngine;

namespace Teldator.Backend.Response
{
	public class LoadResponse : Response
	{
        [SerializeField] private string userId;
        [SerializeField] private string data;

        public string Data => data;
	}
}
