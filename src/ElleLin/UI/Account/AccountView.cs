/*
 * Shows the account screen as a user id field and a PIN field, each switching between read-only
 * text and an input box. The screen's button forwards clicks to whichever state object is current.
 * Enabling the view resets it to the blocked state, which displays the backend user's id and PIN.
 * A click in that state opens a change-user popup, and the popup's callback replaces the view's
 * state. Injection also marks the account view as opened in the stored data.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ElleLin;
using Zenject;
using System;
using ElleLin.Backend;

namespace ElleLin.UI.Account
{
    public class AccountView : MonoBehaviour
    {
        [SerializeField]
        private AccountViewField _userIdField;

        [SerializeField]
        private AccountViewField _userPinField;

        private LoginService _loginService;
        private BackendUser _backendUser;
        private AccountChangeUserPopup.Factory _popupFactory;

        private AccountViewState _state;
        public AccountViewState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        [Inject]
        private void Construct(LoginService loginService, BackendUser backendUser, AccountChangeUserPopup.Factory popupFactory, KingdomDataRepository kingdomDataRepository)
        {
            _loginService = loginService;
            _backendUser = backendUser;
            _popupFactory = popupFactory;
            // This assignment raises AccountData's change event for AccountViewOpened, which
            // AccountNotification listens for. Once the flag is true, later assignments of true
            // raise nothing.
            kingdomDataRepository.Data.UserData.Account.AccountViewOpened = true;
        }
        
        private void OnEnable()
        {
            // Each enable builds a fresh blocked state and discards any state switched to earlier.
            // The base constructor fills and blocks both fields right away.
            _state = new AccountViewStateBlocked(_popupFactory, _backendUser, _loginService, _userIdField, _userPinField);
        }

        public void ButtonClickCallback()
        {
            _state.ButtonClick(this);
        }
    }

    [System.Serializable]
    public class AccountViewField
    {
        [SerializeField]
        private TextMeshProUGUI _displayText;

        [SerializeField]
        private Image _displayBorder;

        [SerializeField]
        private TMP_InputField _inputField;

        /// <summary>
        /// Hides the input box and shows the text and border. UnBlockInput is its exact inverse.
        /// </summary>
        public void BlockInput()
        {
            _inputField.gameObject.SetActive(false);
            _displayBorder.gameObject.SetActive(true);
            _displayText.gameObject.SetActive(true);
        }

        public void UnBlockInput()
        {
            _inputField.gameObject.SetActive(true);
            _displayBorder.gameObject.SetActive(false);
            _displayText.gameObject.SetActive(false);
        }

        public void SetDisplayText(string text)
        {
            _displayText.text = text;
        }

        /// <summary>
        /// Reads the input box's text even while it is hidden.
        /// </summary>
        public string GetInput()
        {
            return _inputField.text;
        }

    }

    public abstract class AccountViewState
    {
        protected AccountViewField _userIdField;
        protected AccountViewField _userPinField;
        protected LoginService _loginService;
        protected BackendUser _backendUser;

        /// <summary>
        /// The shared fields are assigned before Initialize runs, so overrides can use them.
        /// Initialize still runs before the subclass constructor body, so in the blocked state
        /// _popupFactory is null inside Initialize.
        /// </summary>
        public AccountViewState(BackendUser backendUser, LoginService loginService, AccountViewField userField, AccountViewField pinField)
        {
            _backendUser = backendUser;
            _loginService = loginService;
            _userIdField = userField;
            _userPinField = pinField;

            Initialize();
        }

        protected abstract void Initialize();

        public abstract void ButtonClick(AccountView context);
    }

    public class AccountViewStateBlocked : AccountViewState
    {
        private AccountChangeUserPopup.Factory _popupFactory;
        public AccountViewStateBlocked(AccountChangeUserPopup.Factory popupFactory, BackendUser backendUser, LoginService loginService, AccountViewField userField, AccountViewField pinField) : base(backendUser, loginService, userField, pinField)
        {
            _popupFactory = popupFactory;
        }
        protected override void Initialize()
        {
            _userIdField.SetDisplayText(_backendUser.UserId);
            // The PIN is shown as its string form.
            _userPinField.SetDisplayText(_backendUser.CurrentPin.ToString());
            _userIdField.BlockInput();
            _userPinField.BlockInput();
        }

        public override void ButtonClick(AccountView context)
        {
            // The lambda captures context so that this particular view's state can be switched
            // later from the popup. The second argument is passed as null.
            AccountChangeUserPopup.ConstructionData popupData = new AccountChangeUserPopup.ConstructionData(() => MoveToUnblocked(context), null);
            AccountChangeUserPopup popup = _popupFactory.Create(popupData);
            popup.Show();
        }

        private void MoveToUnblocked(AccountView context)
        {
            // A new state object replaces this one and receives the same services and fields.
            context.State = new AccountViewStateUnblocked(_popupFactory, _backendUser, _loginService, _userIdField, _userPinField);
        }
    }
}
