/*
 * Subclasses supply start and stop; on destroy, StopLoady runs first and then this component's
 * coroutines are stopped.
 */
using UnityEngine;
using CalraNex;

namespace ElleLin
{
	public abstract class Loady : MonoBehaviour 
	{
		public abstract void StartLoady ();
		public abstract void StopLoady ();

		protected virtual void OnDestroy ()
		{
			StopLoady ();
			StopAllCoroutines ();
		}
	}
}
