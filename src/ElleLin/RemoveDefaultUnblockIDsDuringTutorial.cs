/*
 * Takes the configured IDs out of the default-unblock list during a tutorial, and puts them back
 * on reset.
 */
using UnityEngine;

namespace ElleLin
{
  public class RemoveDefaultUnblockIDsDuringTutorial : ModifyDefaultUnblockIDsDuringTutorial
  {
    protected override void adjustDefaultUnblockIDs()
    {
      _blockableService.RemoveDefaultUnblockID(_blockableIDStrings);
    }

    protected override void resetDefaultUnblockIDs()
    {
      _blockableService.AddDefaultUnblockID(_blockableIDStrings);
    }

  }
}
