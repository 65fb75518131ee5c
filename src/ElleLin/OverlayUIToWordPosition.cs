/*
 * Each LateUpdate, places _rectTrans at the subclass's ScreenPosition plus _offset. The z
 * component is dropped after the offset is added, so a z offset has no effect.
 */
using UnityEngine;

namespace ElleLin
{
	public abstract class OverlayUIToWordPosition : MonoBehaviour 
	{
		[SerializeField] private RectTransform _rectTrans;
		[SerializeField] private Vector3 _offset = Vector3.zero;

		private void LateUpdate()
		{
			positionUI ();
		}

		private void positionUI()
		{
			Vector3 position = ScreenPosition + _offset;
			position = new Vector3 (position.x, position.y, 0);
			_rectTrans.position = position;
		}

		public abstract Vector3 ScreenPosition { get;}
	}
}
