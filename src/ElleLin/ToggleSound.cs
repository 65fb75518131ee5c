/*
 * Keeps a pair of sound on/off buttons in step with SoundService. Enabling subscribes to sound
 * changes and to clicks on both buttons and applies the current setting; disabling removes the
 * same handlers, so enabling again does not subscribe twice. Each click writes SoundService.Sound
 * and sets DoozyUI's Soundy master volume to full or silent.
 */
using UnityEngine;

namespace ElleLin {
    public class ToggleSound : MonoBehaviour {
        private SoundService soundService;

        [SerializeField] private RectTransform soundOnTransform;
        [SerializeField] private RectTransform soundOffTransform;

        [SerializeField] private AnimatedButton soundOnButton;
        [SerializeField] private AnimatedButton soundOffButton;

        [Zenject.Inject]
        private void Construct(SoundService soundService)
        {
            this.soundService = soundService;
        }

        private void OnEnable(){
            soundService.OnSoundChange += toggleSoundButtons;
            soundOnButton.OnClick += ToggleOn;
            soundOffButton.OnClick += ToggleOff;

            toggleSoundButtons(soundService.Sound);
        }

        private void OnDisable()
        {
            soundService.OnSoundChange -= toggleSoundButtons;
            soundOnButton.OnClick -= ToggleOn;
            soundOffButton.OnClick -= ToggleOff;
        }

        private void toggleSoundButtons(bool state){
            // With sound on, the off transform shows; with sound off, the on transform shows.
            soundOnTransform.gameObject.SetActive(!state);
            soundOffTransform.gameObject.SetActive(state);
        }

        public void ToggleOn(){
            soundService.Sound = true;
            // Volume 1 is full and 0 mutes, set directly on Soundy alongside the SoundService
            // flag.
            DoozyUI.UIManager.Soundy.masterVolume = 1f;
        }
        public void ToggleOff(){
            soundService.Sound = false;
            DoozyUI.UIManager.Soundy.masterVolume = 0f;
        }
    }
}
