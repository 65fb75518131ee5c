/*
 * Base component for scripts that act on an inspector-chosen set of blocking IDs. When Zenject
 * injects it, the global, region and town enum lists are converted by EnumFormattingService and
 * appended, in that order, to _blockableIDStrings. Subclasses then pass that list to
 * BlockableService. The list is filled during injection, after the serialized enum lists have been
 * loaded.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Zenject;
using UnityEngine;

namespace ElleLin
{
  public class ModifyBlockableStatus : MonoBehaviour
  {
    protected BlockableService _blockableService;
    private EnumFormattingService _enumFormatter;

    [SerializeField]
    private List<GlobalBlockableID>
      _globalBlockablesToActivate = new List<GlobalBlockableID>();

    [SerializeField]
    private List<RegionBlockableID>
      _regionBlockablesToActivate = new List<RegionBlockableID>();

    [SerializeField]
    private List<TownBlockableID>
      _townBlockablesToActivate = new List<TownBlockableID>();

    /// <summary>
    /// Appended to once per injection; subclasses read it but this class does not clear it.
    /// </summary>
    protected List<string> _blockableIDStrings = new List<string>();

    [Inject]
    private void Construct(BlockableService blockableService, EnumFormattingService enumFormatter)
    {
      _blockableService = blockableService;
      _enumFormatter = enumFormatter;
      fillIDStringsList();
    }
    private void fillIDStringsList()
    {
      // Casting to Enum lets one formatter method handle all three enum types.
      _blockableIDStrings.AddRange(_enumFormatter.EnumIEnumerableToStringList(_globalBlockablesToActivate.Cast<Enum>()));
      _blockableIDStrings.AddRange(_enumFormatter.EnumIEnumerableToStringList(_regionBlockablesToActivate.Cast<Enum>()));
      _blockableIDStrings.AddRange(_enumFormatter.EnumIEnumerableToStringList(_townBlockablesToActivate.Cast<Enum>()));
    }
  }
}
