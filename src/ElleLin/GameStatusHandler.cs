/*
 * Turns Unity focus, pause and quit callbacks into GamePaused, GameResumed and GameExit
 * broadcasts. Losing focus and pausing both broadcast GamePaused, so one transition can broadcast
 * twice.
 */
using CalraNex;
using UnityEngine;
using Zenject;

namespace ElleLin {
    public class GameStatusHandler : MonoBehaviour {

        private MessagingService _messager;

        [Inject]
        private void Construct(MessagingService messager) {
            _messager = messager;
        }

        private void OnApplicationFocus(bool hasFocus) {
            messagePaused(!hasFocus);
        }

        private void OnApplicationPause(bool pauseStatus) {
            messagePaused(pauseStatus);
        }

        private void OnApplicationQuit() {
            _messager.Broadcast(GeneralEvents.GameExit.ToString());
        }

        private void messagePaused(bool paused) {
            if (!paused) {
                _messager.Broadcast(GeneralEvents.GameResumed.ToString());
            }
            else {
                _messager.Broadcast(GeneralEvents.GamePaused.ToString());
            }
        }

    }

}
