/*
 * Drives a menu notification from the account data's AccountViewOpened flag. setUp subscribes to
 * the data's change events, tearDown unsubscribes, and only a change to that one property triggers
 * update. ShouldShowNotification asks for the notification only while the account view has never
 * been opened.
 */
using System.ComponentModel;
using ElleLin;
using Zenject;

public class AccountNotification : MenuNotification<AccountData>
{
    private AccountData _accountData;

    [Inject]
    private void Construct(KingdomDataRepository kingdomDataRepository)
    {
        // Constructor injection runs before setUp, which relies on this reference already being
        // set.
        _accountData = kingdomDataRepository.Data.UserData.Account;
    }

    protected override void setUp()
    {
        _accountData.PropertyChanged += onAccountDataChanged;
    }

    protected override void tearDown()
    {
        _accountData.PropertyChanged -= onAccountDataChanged;
    }

    private void onAccountDataChanged(object obj, PropertyChangedEventArgs args)
    {
        if (args.PropertyName != AccountData.ObservableOptions.AccountViewOpened)
        {
            return;
        }

        update();
    }

    public override bool ShouldShowNotification
    {
        get 
        {
            return !_accountData.AccountViewOpened;
        }
    }
}
