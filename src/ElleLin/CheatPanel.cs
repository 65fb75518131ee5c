/*
 * Shows the cheat panel container only when cheats are enabled, and then only while the kingdom
 * data reports the side menu as open.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class CheatPanel : MonoBehaviour
    {
        KingdomData _kingdomData;
        CheatService.Settings _cheatSettings;

        [SerializeField]
        RectTransform _cheatPanelContainer;

        bool _allowCheats;

        [Inject]
        void Construct(KingdomDataRepository repository, CheatService.Settings cheatSettings)
        {
            _kingdomData = repository.Data;
            _cheatSettings = cheatSettings;
            _allowCheats = _cheatSettings.CheatsEnabled;

            // Hidden once at injection; with cheats off, Update returns early, so nothing turns it
            // back on.
            if (!_allowCheats && _cheatPanelContainer != null && _cheatPanelContainer.gameObject != null)
            {
                _cheatPanelContainer.gameObject.SetActive(false);
            }
        }

        void Update()
        {
            if (!_allowCheats)
            {
                return;
            }

            if (_cheatPanelContainer != null && _cheatPanelContainer.gameObject != null)
            {
                // Polled each frame, so the panel follows the side menu flag without an event.
                _cheatPanelContainer.gameObject.SetActive(_kingdomData.SideMenuOpen);
            }
        }
    }
}
