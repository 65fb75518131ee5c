/*
 * Wires the serialized button so each click calls PerformBackAction on the injected
 * BackActionService, the same service that BackActionRegistrar components add their actions to.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;

namespace ElleLin
{
    public class NavigateBackButton : MonoBehaviour
    {
        [SerializeField]
        private AnimatedButton _button;
        private BackActionService _backActionService;

        [Inject]
        private void Construct(BackActionService backActionService) 
        {
            _backActionService = backActionService;
        }

        private void Start() 
            => _button.OnClick += _backActionService.PerformBackAction;        
    }   
}
