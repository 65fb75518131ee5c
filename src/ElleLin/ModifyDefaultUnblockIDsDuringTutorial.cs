/*
 * Changes the default-unblock list while a tutorial applies its effects, and can restore it when
 * the tutorial starts hiding. Subclasses choose whether the IDs are added or removed.
 */
using Zenject;
using UnityEngine;

namespace ElleLin
{
  public abstract class ModifyDefaultUnblockIDsDuringTutorial : ModifyBlockableStatus
  {
    [SerializeField]
    private TutorialViewModel
      _tutorialViewModel;

    [SerializeField]
    private bool _resetDefaultIDsOnTutorialHide = true;

    [Inject]
    private void Construct()
    {
      // With tutorial effects off, nothing is adjusted and no handler is attached.
      if (_tutorialViewModel.ApplyTutorialEffects == false)
      {
        return;
      }
      adjustDefaultUnblockIDs();
      if (_resetDefaultIDsOnTutorialHide == true)
      {
        // The reset runs when hiding starts; it reads the same _blockableIDStrings that the base
        // inject method filled.
        _tutorialViewModel.OnHideStart += resetDefaultUnblockIDs;
      }
    }

    protected abstract void adjustDefaultUnblockIDs();
    protected abstract void resetDefaultUnblockIDs();
  }
}
