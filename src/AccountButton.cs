/*
 * Side-menu button whose click action opens the account view through SideMenu.ShowAccount.
 */
using UnityEngine;
using Doozy.Engine.UI;
using ElleLin;

public class AccountButton : BlockAndUnlockableMenuButton
{
    protected override System.Action getButtonAction()
    {
        return SideMenu.ShowAccount;
    }
}
