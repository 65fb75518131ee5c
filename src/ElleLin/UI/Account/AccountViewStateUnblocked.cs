/*
 * Account view state in which the user id and PIN fields accept input. Its button attempts a login
 * with their contents, and a canceled login switches the view to the blocked state, passing along
 * the same dependencies.
 */
using ElleLin.Backend;

namespace ElleLin.UI.Account
{
    public class AccountViewStateUnblocked : AccountViewState
    {
        private AccountChangeUserPopup.Factory _popupFactory;
        public AccountViewStateUnblocked(AccountChangeUserPopup.Factory popupFactory, BackendUser backendUser, LoginService loginService, 
            AccountViewField userField, AccountViewField pinField) : base(backendUser, loginService, userField, pinField)
        {
            _popupFactory = popupFactory;
        }

        protected override void Initialize()
        {
            _userIdField.UnBlockInput();
            _userPinField.UnBlockInput();
        }

        public override void ButtonClick(AccountView context)
        {
            // The third argument is null and only the cancel callback is supplied; the callback
            // captures the view so the state swap targets it.
            _loginService.AttemptLogin(_userIdField.GetInput(), _userPinField.GetInput(), null,
                () => UserCanceledLoginCallback(context));
        }

        private void UserCanceledLoginCallback(AccountView context)
        {
            context.State = new AccountViewStateBlocked(_popupFactory, _backendUser, _loginService, _userIdField, _userPinField);
        }
    }
}
