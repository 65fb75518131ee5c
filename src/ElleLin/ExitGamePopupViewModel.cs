/*
 * Asks whether to leave the application. Submit quits, while cancel and close only play the out
 * animation, and the popup's back action also quits. Start subscribes the button handlers and
 * OnDestroy removes the same ones.
 */
using System;
using DoozyUI;
using CalraNex;
using UnityEngine;
using Zenject;

namespace ElleLin
{

    public class ExitGamePopupViewModel : DoozyUIPopupViewModel
    {
        private ApplicationService _applicationService;
        private BackActionService _backActionService;
        [SerializeField] protected AnimatedButton _submitButton;
        [SerializeField] protected AnimatedButton _cancelButton;
        [SerializeField] protected AnimatedButton _closeButton;

        [Inject]
        private void Construct(ApplicationService applicationService, BackActionService backActionService)
        {
            _applicationService = applicationService;
            _backActionService = backActionService;
        }
        protected override void Start()
        {
            base.Start();
            _submitButton.OnClick += _applicationService.QuitApplication;
            _cancelButton.OnClick += StartOutAnimation;
            _closeButton.OnClick += StartOutAnimation;
            // While the popup exists, the default back action of the back service is to quit.
            // OnDestroy then calls SetDefaultAction on the application service.
            _backActionService.SetDefaultBackAction(_applicationService.QuitApplication);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _submitButton.OnClick -= _applicationService.QuitApplication;
            _cancelButton.OnClick -= StartOutAnimation;
            _closeButton.OnClick -= StartOutAnimation;
            _applicationService.SetDefaultAction();
        }
        /// <summary>
        /// Back from this popup quits instead of dismissing it.
        /// </summary>
        protected override Action getBackAction()
        {
            return doApplicationQuit;
        }
        private void doApplicationQuit()
        {
            _applicationService.QuitApplication();
        }

        public override string GetIdentifier()
        {
            throw new NotImplementedException();
        }

        public class Factory : PlaceholderFactory<ExitGamePopupViewModel>
        {
        }
    }
}
