/*
 * Button whose blocking ID is the name of its inspector-selected GlobalBlockableID value.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;

namespace ElleLin
{
    public class GlobalBlockableButton : BlockableButton
    {
        [SerializeField]
        private GlobalBlockableID
            _blockableID;

        #region Methods

        public override string GetBlockableID()
        {
            return _blockableID.ToString();
        }
        #endregion
    }
}
