/*
 * Builds "TapTown" plus location ID strings for towns, and registers, forgets or queries them
 * through BlockableService. For example, LocationID "A1" gives "TapTown" followed by "A1". Both
 * overloads build the same string from a town or a raw ID.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
  public class RegionTownViewModelBlockableService
  {
    private const string _townTapBlockableIDPreamble = "TapTown";
    public string GetTownBlockableID(TownData data)
    {
      return _townTapBlockableIDPreamble + data.LocationID;
    }
    public string GetTownBlockableID(string id)
    {
      return _townTapBlockableIDPreamble + id;
    }

    private BlockableService _blockableService;

    [Inject]
    private void Construct(BlockableService blockableService)
    {
      _blockableService = blockableService;
    }

    public void AddBlockableIDsForTown(TownData data)
    {
      if (data == null)
      {
        return;
      }

      // Derives a state only when this town's ID has none yet.
      _blockableService.SetBlockable(GetTownBlockableID(data));
    }

    public void RemoveBlockableIDsForTown(TownData data)
    {
      if (data == null)
      {
        return;
      }

      // Forgets the state, so the next query derives it again from the current mode.
      _blockableService.RemoveBlockable(GetTownBlockableID(data));
    }

    public bool IsRegionTownViewModelSelectable(TownData data)
    {
      if (data == null)
      {
        // A missing town counts as selectable.
        return true;
      }

      return _blockableService.IsBlockableIDBlocked(GetTownBlockableID(data)) == false;
    }
  }
}
