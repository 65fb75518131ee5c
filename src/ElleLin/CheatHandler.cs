/*
 * Maps held keyboard keys to debug actions on the injected cheat service, once per frame. Zenject
 * supplies the service and its settings through Construct and then calls Tick every frame, which
 * does nothing unless the settings enable cheats. Most keys use GetKey, so their action repeats on
 * every frame the key stays down; only U uses GetKeyDown and fires once per press.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class CheatHandler: ITickable
    {
        CheatService _cheatService;
        CheatService.Settings _cheatSettings;

        /// <summary>
        /// Method injection: both fields stay null until the container calls this, so Tick relies
        /// on Construct having run first.
        /// </summary>
        [Inject]
        public void Construct(CheatService cheatService, CheatService.Settings cheatSettings)
        {
            _cheatService = cheatService;
            _cheatSettings = cheatSettings;
        }

        public void Tick()
        {
            checkCheatKeys();
        }

        void checkCheatKeys()
        {
            // The flag is read on every frame rather than cached, so a change to the settings
            // object takes effect on the next tick.
            if (!_cheatSettings.CheatsEnabled)
            {
                return;
            }

            // Number keys 1 to 9 add 1000 raised to the key number plus one: key 1 gives
            // 1,000,000, key 4 gives 1e15 and key 9 gives 1e30 money, on each frame the key is
            // held, and several held keys all add.
            if (Input.GetKey(KeyCode.Alpha1))
            {
                _cheatService.AddMoneyToCurrentTown(Mathf.Pow(1000f, 2));
            }

            if (Input.GetKey(KeyCode.Alpha2))
            {
                _cheatService.AddMoneyToCurrentTown(Mathf.Pow(1000f, 3));
            }

            if (Input.GetKey(KeyCode.Alpha3))
            {
                _cheatService.AddMoneyToCurrentTown(Mathf.Pow(1000f, 4));
            }

            if (Input.GetKey(KeyCode.Alpha4))
            {
                _cheatService.AddMoneyToCurrentTown(Mathf.Pow(1000f, 5));
            }

            if (Input.GetKey(KeyCode.Alpha5))
            {
                _cheatService.AddMoneyToCurrentTown(Mathf.Pow(1000f, 6));
            }

            if (Input.GetKey(KeyCode.Alpha6))
            {
                _cheatService.AddMoneyToCurrentTown(Mathf.Pow(1000f, 7));
            }

            if (Input.GetKey(KeyCode.Alpha7))
            {
                _cheatService.AddMoneyToCurrentTown(Mathf.Pow(1000f, 8));
            }

            if (Input.GetKey(KeyCode.Alpha8))
            {
                _cheatService.AddMoneyToCurrentTown(Mathf.Pow(1000f, 9));
            }

            if (Input.GetKey(KeyCode.Alpha9))
            {
                _cheatService.AddMoneyToCurrentTown(Mathf.Pow(1000f, 10));
            }

            if (Input.GetKey(KeyCode.W))
            {
                _cheatService.AddWorkersToCurrentTown();
            }

            if (Input.GetKey(KeyCode.D))
            {
                _cheatService.AddDiamonds(1000);
            }

            if (Input.GetKey(KeyCode.R))
            {
                _cheatService.RemoveCurrenciesExeptGloryAndBuildingmaterial();
            }

            if (Input.GetKey(KeyCode.B))
            {
                _cheatService.AddBuildingMaterial();
            }
            
            // Edge-triggered, unlike the other keys, so holding U unlocks only once.
            if (Input.GetKeyDown(KeyCode.U))
            {
                _cheatService.UnlockAllBlockables();
            }

            if (Input.GetKey(KeyCode.X))
            {
                _cheatService.BlockAll();
            }

            if (Input.GetKey(KeyCode.T))
            {
                _cheatService.SolveTutorial();
            }

            if (Input.GetKey(KeyCode.I))
            {
                _cheatService.AddInventoryItems();
            }

            // Backspace sets the use counter of every entry in the manager use data back to zero.
            if (Input.GetKey(KeyCode.Backspace))
            {
                _cheatService.ResetUses();
            }
        }
    }
}
