/*
 * When the object is destroyed while tutorial effects apply, marks the inherited blockable IDs as
 * blocked through the inherited blockable service.
 */
using UnityEngine;

namespace ElleLin
{
	public class BlockOnTutorialDestroy : ModifyBlockableStatus
	{
		[SerializeField]
		protected TutorialViewModel	_tutorialViewModel;
		private void OnDestroy()
		{
			if (_tutorialViewModel.ApplyTutorialEffects)
			{
				_blockableService.SetBlockable(_blockableIDStrings, true);
			}
		}
	}
}
