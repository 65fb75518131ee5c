/*
 * Adds the configured IDs to the default-unblock list when a tutorial starts, and removes them
 * again on reset.
 */
using UnityEngine;

namespace ElleLin
{
  public class AddDefaultUnblockIDsDuringTutorial : ModifyDefaultUnblockIDsDuringTutorial
  {
    protected override void adjustDefaultUnblockIDs()
    {
      _blockableService.AddDefaultUnblockID(_blockableIDStrings);
    }

    protected override void resetDefaultUnblockIDs()
    {
      _blockableService.RemoveDefaultUnblockID(_blockableIDStrings);
    }

  }
}
