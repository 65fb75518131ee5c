/*
 * Side-menu button whose click action opens the daily bonus cards menu.
 */
using UnityEngine;
using Doozy.Engine.UI;
using ElleLin;

public class DailyLoginButton : BlockAndUnlockableMenuButton
{

    protected override System.Action getButtonAction()
    {
        return SideMenu.ShowDailyBonusCardsMenu;
    }

}
