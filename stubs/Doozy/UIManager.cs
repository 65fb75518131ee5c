// UI stand-in (DoozyUI): UIManager's music switch and its Soundy; no sound is played here.
using UnityEngine;

namespace DoozyUI
{
    public class UIManager : MonoBehaviour
    {
        private static Soundy _soundy;

        public static bool isMusicOn { get; private set; } = true;

        /// <summary>
        /// The one Soundy, made on first use and kept across scene loads.
        /// </summary>
        public static Soundy Soundy
        {
            get
            {
                if (_soundy == null)
                {
                    var soundyObject = new GameObject("Soundy");
                    DontDestroyOnLoad(soundyObject);
                    _soundy = soundyObject.AddComponent<Soundy>();
                }
                return _soundy;
            }
        }

        public static void ToggleMusic()
        {
            isMusicOn = !isMusicOn;
            MusicCheck();
        }

        /// <summary>
        /// Applies the music switch; no music plays here, so there is nothing to start or stop.
        /// </summary>
        public static void MusicCheck()
        {
        }
    }

    public class Soundy : MonoBehaviour
    {
        public float masterVolume = 1f;
    }
}
