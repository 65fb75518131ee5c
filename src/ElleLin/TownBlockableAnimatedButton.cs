/*
 * Animated button whose blocking ID is the name of its inspector-selected TownBlockableID value.
 */
using UnityEngine;
using Zenject;


namespace ElleLin
{
  public class TownBlockableAnimatedButton : BlockableAnimatedButton
  {
    [SerializeField]
    private TownBlockableID
      _blockableID;

    #region Methods

    public override string GetBlockableID()
    {
      return _blockableID.ToString();
    }
    #endregion
  }
}
