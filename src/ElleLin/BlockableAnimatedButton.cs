/*
 * Abstract animated button that registers itself with BlockableService when injected and toggles
 * its inner UI button's Interactable flag as its ID is blocked or unblocked. Subclasses supply the
 * ID.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public abstract class BlockableAnimatedButton : MonoBehaviour, IBlockable
    {

        private BlockableService _blockableService;

        [SerializeField]
        private DoozyUIAnimatedButton _button;

        public abstract string GetBlockableID();

        [Inject]
        private void Construct(BlockableService blockableService)
        {
            _blockableService = blockableService;
            // Registering may immediately call ToggleBlocked if this ID has no stored state yet.
            _blockableService.SetIBlockable(this);
        }

        private void OnEnable()
        {
            // Reading the state here may register the ID with a derived state as a side effect.
            _button.UiButton.Interactable = !_blockableService.IsBlockableIDBlocked(GetBlockableID());
        }

        private void OnDestroy()
        {
            _blockableService.RemoveBlockable(this);
        }

        public void ToggleBlocked(bool isBlocked)
        {

            // Unity's overloaded == makes a destroyed component compare equal to null, so calls on
            // stale registrations end here.
            if (this == null || this.gameObject == null)
            {
                return;
            }
            Debug.Log("BLOOOOOOOOOCK!!!!! toggle | " + this.name + " | " + GetBlockableID() + " | " + isBlocked);
            _button.UiButton.Interactable = !isBlocked;
        }



    }
}
