/*
 * Each LateUpdate, moves _transformToPosition to the position stored under the chosen
 * ScreenPositionKey's enum name, plus _offset. Running in LateUpdate places it after all Update
 * calls of the frame. If the key is absent, the transform is left unchanged.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class OverlayUIToScreenPosition : MonoBehaviour 
	{
		private ScreenPositionsRepository _screenPositionRepository;

		[SerializeField] private ScreenPositionKey _screenPositionKey;
		[SerializeField] private RectTransform _transformToPosition;
		[SerializeField] private Vector2 _offset = Vector2.zero;

		[Inject]
		private void Construct(ScreenPositionsRepository screenPositionRepository)
		{
			_screenPositionRepository = screenPositionRepository;
		}

		private void LateUpdate()
		{
			if (_screenPositionRepository.HasKey(_screenPositionKey.ToString()))
			_transformToPosition.position = _screenPositionRepository.GetPosition (_screenPositionKey.ToString ()).ScreenPosition + _offset;
		}
	}
}
