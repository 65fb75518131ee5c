/*
 * Passes the serialized _waitTime to FireClickEvent whenever the button triggers a click.
 */
using UnityEngine;

namespace ElleLin
{
	public class WaitTimerAnimatedButton : AnimatedButton 
	{
		[SerializeField] private float _waitTime;

		protected override void triggerOnClick()
		{
			FireClickEvent (_waitTime);
		}
	}
}
