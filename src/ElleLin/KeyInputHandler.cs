/*
 * Polled every tick, it raises OnKeyDown and OnKeyUp only for the Escape key, and skips each check
 * while that event has no subscriber.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin {
    public class KeyInputHandler : ITickable {

        public event Action<KeyCode> OnKeyDown;
        public event Action<KeyCode> OnKeyUp;

        public void Tick() {

            checkKeyDown();
            checkKeyUp();
        }

        private void checkKeyDown() {
            // anyKeyDown skips the Escape test on frames with no new key press.
            if (!Input.anyKeyDown || OnKeyDown == null) {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape)) {
                OnKeyDown(KeyCode.Escape);
            }

        }

        private void checkKeyUp() {
            if (OnKeyUp == null) {
                return;
            }

            if (Input.GetKeyUp(KeyCode.Escape)) {
                OnKeyUp(KeyCode.Escape);
            }
        }

    }
}
