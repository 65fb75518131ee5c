/*
 * Wires the side menu's cheat buttons to the cheat service. Zenject supplies the service and
 * settings in Construct, and Start attaches one click handler per button only when cheats are
 * enabled; otherwise no handlers are attached here. Most handlers forward to a single service call
 * with a fixed amount; the manager unlock button is bound directly to the service method, and the
 * warp buttons use lambdas.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class SideMainMenuCheatHandler : MonoBehaviour
    {
        CheatService _cheatService;
        CheatService.Settings _settings;

        /// <summary>
        /// Assigned in the inspector; if any is left unassigned, Start throws at that button and
        /// the buttons after it get no handler.
        /// </summary>
        [SerializeField]
        AnimatedButton _cheatMoneyButton;
        [SerializeField]
        AnimatedButton _cheatMoneyM6Button;
        [SerializeField]
        AnimatedButton _cheatWorkersButton;
        [SerializeField]
        AnimatedButton _cheatLevelUpButton;
        [SerializeField]
        AnimatedButton _cheatBuildMaterialButton;
        [SerializeField]
        AnimatedButton _cheatUnblockAllButton;
        [SerializeField]
        AnimatedButton _cheatSolveTutorialButton;
        [SerializeField]
        AnimatedButton _cheatAddInventoryItems;
        [SerializeField]
        AnimatedButton _cheatResetUses;
        [SerializeField]
        AnimatedButton _cheatAddThousandDiamonds;
        [SerializeField]
        AnimatedButton _cheatAddVIPPoints;
        [SerializeField]
        AnimatedButton _cheatRemoveVIPPoints;
        [SerializeField]
        AnimatedButton _cheatUnlockManagerInCurrentTown;
        [SerializeField]
        AnimatedButton _cheatWarpRegion05Hours;
        [SerializeField]
        AnimatedButton _cheatWarpRegion1Hours;
        [SerializeField]
        AnimatedButton _cheatWarpRegion5Hours;
        [SerializeField]
        AnimatedButton _cheatWarpRegion24Hours;
        [SerializeField]
        AnimatedButton _cheatResetBossTownTimer;
        [SerializeField]
        AnimatedButton _cheatResetBossTownRewards;
        [SerializeField]
        AnimatedButton _cheatUnlockNextSetting;
        [SerializeField]
        AnimatedButton _cheatAddBlueprint;
        [SerializeField]
        AnimatedButton _add10LevelToSelectedProducer;
        [SerializeField]
        AnimatedButton _add100LevelToSelectedProducer;

        [Inject]
        void Construct(CheatService cheatService, CheatService.Settings settings)
        {
            _cheatService = cheatService;
            _settings = settings;
        }

        void Start()
        {
            // Read once here, so turning cheats on later attaches nothing.
            if (_settings.CheatsEnabled)
            {
                _cheatMoneyButton.OnClick += handleCheatMoneyButtonClicked;
                _cheatMoneyM6Button.OnClick += handleCheatMoneyM6ButtonClicked;
                _cheatWorkersButton.OnClick += handleCheatWorkersButtonClicked;
                _cheatLevelUpButton.OnClick += handleCheatLevelUpButtonClicked;
                _cheatBuildMaterialButton.OnClick += handleCheatBuildingMaterialButtonClicked;
                _cheatUnblockAllButton.OnClick += handleCheatUnblockAllButtonClicked;
                _cheatSolveTutorialButton.OnClick += handleSolveTutorialButtonClicked;
                _cheatAddInventoryItems.OnClick += handleAddInventoryItems;
                _cheatResetUses.OnClick += handleResetUses;
                _cheatAddThousandDiamonds.OnClick += handleAddDiamonds;
                _cheatAddVIPPoints.OnClick += handleAddVIPPoints;
                _cheatRemoveVIPPoints.OnClick += handleResetVIPPoints;
                // Bound as a method group, so a click calls the service method with no wrapper.
                _cheatUnlockManagerInCurrentTown.OnClick += _cheatService.UnlockManagerForCurrentTown;
                // Warp arguments are seconds: 1800 is half an hour, 3600 one hour, 18000 five
                // hours and 86400 twenty-four hours.
                _cheatWarpRegion05Hours.OnClick += () => _cheatService.TimeWarpRegionFor(1800);
                _cheatWarpRegion1Hours.OnClick += () => _cheatService.TimeWarpRegionFor(3600);
                _cheatWarpRegion5Hours.OnClick += () => _cheatService.TimeWarpRegionFor(18000);
                _cheatWarpRegion24Hours.OnClick += () => _cheatService.TimeWarpRegionFor(86400);
                _cheatResetBossTownTimer.OnClick += handleResetBossTownTimer;
                _cheatResetBossTownRewards.OnClick += handleResetBossTownRewards;
                _cheatUnlockNextSetting.OnClick += handleUnlockNextSetting;
                _cheatAddBlueprint.OnClick += handleAddBlueprint;
                _add10LevelToSelectedProducer.OnClick += add10LevelToSelectedProducer;
                _add100LevelToSelectedProducer.OnClick += add100LevelToSelectedProducer;
            }
        }

        void handleCheatMoneyButtonClicked()
        {
            // 1000 to the 5th is 1e15, the same amount as key 4 in the keyboard handler.
            _cheatService.AddMoneyToCurrentTown(Mathf.Pow(1000f, 5));
        }

        void handleCheatMoneyM6ButtonClicked()
        {
            // 1000 to the 7th is 1e21, matching key 6 of the keyboard handler.
            _cheatService.AddMoneyToCurrentTown(Mathf.Pow(1000f, 7));
        }

        void handleCheatLevelUpButtonClicked()
        {
            // Adds just enough glory to pass the current level's threshold.
            _cheatService.AddLevelToCurrentTown();
        }

        void handleCheatBuildingMaterialButtonClicked()
        {
            // No effect unless a region is loaded.
            _cheatService.AddBuildingMaterial();
        }

        void handleCheatUnblockAllButtonClicked()
        {
            // Uses the variant passing false for both arguments.
            _cheatService.UnlockAllBlockables();
        }

        void handleSolveTutorialButtonClicked()
        {
            _cheatService.SolveTutorial();
        }

        void handleCheatWorkersButtonClicked()
        {
            _cheatService.AddWorkersToCurrentTown();
        }

        void handleAddInventoryItems()
        {
            _cheatService.AddInventoryItems();
        }

        void handleResetUses()
        {
            _cheatService.ResetUses();
        }

        void handleAddDiamonds()
        {
            // 1000 diamonds per click, as with the D key.
            _cheatService.AddDiamonds(1000);
        }

        void handleAddVIPPoints()
        {
            // 500 VIP points per click.
            _cheatService.AddVIPPoints(500);
        }

        void handleResetVIPPoints()
        {
            // Sets VIP points to zero.
            _cheatService.RemoveAllVIPPoints();
        }

        void handleResetBossTownTimer()
        {
            // Ignored for towns whose template has no boss town type.
            _cheatService.ResetBossTownTimerOfCurrentTown();
        }

        void handleResetBossTownRewards()
        {
            _cheatService.ResetBossTownRewards();
        }

        void handleUnlockNextSetting()
        {
            // One boss town setting per click.
            _cheatService.UnlockNextSetting();
        }

        void handleAddBlueprint()
        {
            // Calls the batch method, so one click attempts ten blueprint drops.
            _cheatService.AddBlueprints();
        }

        void add10LevelToSelectedProducer()
        {
            // Levels go to the producer selected in the current town; nothing happens without one.
            _cheatService.AddLevelToSelectedProducer(10);
        }

        void add100LevelToSelectedProducer()
        {
            _cheatService.AddLevelToSelectedProducer(100);
        }
    }
}
