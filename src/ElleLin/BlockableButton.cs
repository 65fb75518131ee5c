using UnityEngine;
using Zenject;
using UnityEngine.UI;

namespace ElleLin
{
    /// <summary>
    /// Abstract uGUI button that takes part in blocking. It registers with BlockableService on
    /// injection, reads its state again in OnEnable, and sets Button.interactable to the inverse of
    /// the blocked flag.
    /// </summary>
    public abstract class BlockableButton : MonoBehaviour, IBlockable
    {

        private BlockableService _blockableService;

        [SerializeField]
    private Button _button;

        public abstract string GetBlockableID();

       [Inject]
        private void Construct(BlockableService blockableService)
        {
            _blockableService = blockableService;
            // Registration can call ToggleBlocked right away when the ID is new.
            _blockableService.SetIBlockable(this);
        }

        private void OnEnable()
        {
            // Querying an unknown ID stores a derived state for it.
            _button.interactable = !_blockableService.IsBlockableIDBlocked(GetBlockableID());
        }

       private void OnDestroy()
        {
            _blockableService.RemoveBlockable(this);
        }

        public void ToggleBlocked(bool isBlocked)
        {
            // A destroyed component compares equal to null through Unity's overloaded ==, so
            // nothing is touched.
            if (this == null || this.gameObject == null)
            {
                return;
            }

            _button.interactable = !isBlocked;
        }
    }
}
