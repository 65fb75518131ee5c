/*
 * Keeps a pair of music on/off buttons in step with SoundService. While enabled, it listens to
 * music changes and to clicks on both buttons. A click writes SoundService.Music and also calls
 * DoozyUI's music toggle, and the music setting decides which of the two button transforms is
 * visible.
 */
using UnityEngine;

namespace ElleLin {
    public class ToggleMusic : MonoBehaviour {
        private SoundService soundService;

        [SerializeField] private RectTransform musicOnTransform;
        [SerializeField] private RectTransform musicOffTransform;

        [SerializeField] private AnimatedButton musicOnButton;
        [SerializeField] private AnimatedButton musicOffButton;

        [Zenject.Inject]
        private void Construct(SoundService soundService)
        {
            this.soundService = soundService;
        }

        private void OnEnable(){
            soundService.OnMusicChange += toggleMusicButtons;
            musicOnButton.OnClick += ToggleOn;
            musicOffButton.OnClick += ToggleOff;

            // Refreshes the buttons on every enable, since changes made while disabled were not
            // observed, and asks DoozyUI to check its music state.
            toggleMusicButtons(soundService.Music);
            DoozyUI.UIManager.MusicCheck();
            }
            
			private void OnDisable()
			{    
				// Removes exactly what OnEnable added, so enabling again does not subscribe twice.
				soundService.OnMusicChange -= toggleMusicButtons;
				musicOnButton.OnClick -= ToggleOn;
				musicOffButton.OnClick -= ToggleOff;
            }
            private void toggleMusicButtons(bool state){
                // With music on, the off transform is shown and the on transform hidden; with
                // music off, the reverse.
                musicOnTransform.gameObject.SetActive(!state);
                musicOffTransform.gameObject.SetActive(state);
            }
            public void ToggleOn(){
                
                soundService.Music = true;
                // Both click handlers call the same UIManager.ToggleMusic; only the value written
                // to soundService.Music differs between them.
                DoozyUI.UIManager.ToggleMusic();
                
            }
            public void ToggleOff(){

                soundService.Music = false;
                DoozyUI.UIManager.ToggleMusic();

            }
    }
}
