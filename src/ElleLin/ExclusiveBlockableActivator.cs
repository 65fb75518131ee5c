/*
 * Inspector-driven switch: Block makes the configured IDs the only unblocked ones, and Unblock
 * releases every known ID.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
  public class ExclusiveBlockableActivator : ModifyBlockableStatus
  {
    [SerializeField]
    private bool _useDefaultUnblockIDs = true;

    public virtual void Block()
    {
      _blockableService.BlockAllBut(_blockableIDStrings, _useDefaultUnblockIDs);
    }

    public void Unblock()
    {
      // The default flag is recorded in the service along with the unblocked mode.
      _blockableService.ToggleBlockOfEverything(false, _useDefaultUnblockIDs);
    }

  }
}
