/*
 * Reply to a save request, adding a user id field.
 */
using UnityEngine;

namespace Teldator.Backend.Response
{
	public class SaveResponse : Response
	{
        [SerializeField] private string userId;
	}
}
