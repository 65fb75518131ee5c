/*
 * Supplies the screen position stored under this producer type's enum name for the base overlay to
 * follow. It yields zero when the repository has no such key, which puts the UI at _offset from
 * the screen origin.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class OverlayUIToProducerPosition : OverlayUIToWordPosition 
	{
		private ScreenPositionsRepository _screenPositions;

		[SerializeField] private ProducerType _producer;

		ProducerViewModel _viewModel;

		public override Vector3 ScreenPosition {
			get {
				return _screenPositions.HasKey(_producer.ToString()) ? _screenPositions.GetPosition(_producer.ToString()).ScreenPosition : Vector2.zero;
			}
		}

		[Inject]
		private void Construct(ScreenPositionsRepository screenPositions)
		{
			_screenPositions = screenPositions;
		}
	}
}
