/*
 * Starts one full save without backup when the scene starts, which also fires the save started
 * signal.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Zenject;

namespace ElleLin {
    public class SaveOnLoad : MonoBehaviour {
        private DataSaveHandler _dataSaveHandler;
        [Inject]
        public void Construct(DataSaveHandler dataSaveHandler)
        {
            _dataSaveHandler = dataSaveHandler;
        }

        private void Start()
        {
            _dataSaveHandler.Save(false);
        }
    }
}
