/*
 * Plain uGUI button whose blocking ID is the name of its inspector-selected TownBlockableID value.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;

namespace ElleLin
{
    public class TownBlockableButton : BlockableButton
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
