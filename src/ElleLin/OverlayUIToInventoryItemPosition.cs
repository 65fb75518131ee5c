/*
 * Each LateUpdate, moves _transformToPosition to the screen position stored under this inventory
 * item type's enum name, plus _offset. While the repository has no such key, the transform stays
 * where it was.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class OverlayUIToInventoryItemPosition : MonoBehaviour 
	{
		private ScreenPositionsRepository _screenPositionRepository;

		[SerializeField] private InventoryItemType _type;
		[SerializeField] private RectTransform _transformToPosition;
		[SerializeField] private Vector2 _offset = Vector2.zero;

		[Inject]
		private void Construct(ScreenPositionsRepository screenPositionRepository)
		{
			_screenPositionRepository = screenPositionRepository;
		}

		private void LateUpdate()
		{
			if (_screenPositionRepository.HasKey(_type.ToString()))
				_transformToPosition.position = _screenPositionRepository.GetPosition (_type.ToString ()).ScreenPosition + _offset;
		}
	}
}
