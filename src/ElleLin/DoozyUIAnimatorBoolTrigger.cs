/*
 * Mirrors a DoozyUI element's animations onto the inherited bool trigger. When its in-animations
 * start, it calls Activate(true); when its out-animations start, it calls Activate(false). The
 * listeners added in Awake are removed in OnDestroy.
 */
using UnityEngine;
using DoozyUI;

namespace ElleLin
{
	public class DoozyUIAnimatorBoolTrigger : AnimatorBoolTrigger 
	{
		[SerializeField] private UIElement _uiElement;

		protected virtual void Awake()
		{
			_uiElement.OnInAnimationsStart.AddListener (show);
			_uiElement.OnOutAnimationsStart.AddListener (hide);
		}

		protected virtual void OnDestroy()
		{
			_uiElement.OnInAnimationsStart.RemoveListener (show);
			_uiElement.OnOutAnimationsStart.RemoveListener (hide);
		}

		private void hide()
		{
			Activate (false);
		}

		private void show()
		{
			Activate (true);
		}
	}
}
