/*
 * Button whose blocking ID is the name of its inspector-selected RegionBlockableID value.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;


namespace ElleLin
{
    public class RegionBlockableButton : BlockableButton
    {
        [SerializeField]
        private RegionBlockableID
            _blockableID;

        #region Methods

        public override string GetBlockableID()
        {
            return _blockableID.ToString();
        }
        #endregion
    }
}
