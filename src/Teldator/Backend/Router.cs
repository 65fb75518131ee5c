/*
 * Exposes a route string set in the Inspector; subclasses may override Route.
 */
using UnityEngine;

namespace Teldator.Backend
{
	public class Router : MonoBehaviour, IRouter
	{
		[SerializeField]
		private string route;

		public virtual string Route
		{
			get
			{
				return route;
			}
		}
	}
}
