/*
 * Wires a UI Button to RestartService.RestartApp, so a click loads the restart scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    public class RestartButton : MonoBehaviour
    {
        private RestartService _restartService;

        [SerializeField] private Button _button;

        [Inject]
        private void Construct(RestartService restartService)
        {
            _restartService = restartService;
        }

        private void Reset()
        {
            _button = GetComponent<Button>();
        }

        private void Start()
        {
            // Start runs after Zenject's Construct, so _restartService is already set when the
            // listener is added.
            _button.onClick.AddListener(_restartService.RestartApp);
        }
    }
}
