/*
 * Side-menu button whose click action opens the shop view through SideMenu.ShowShop.
 */
using UnityEngine;
using Doozy.Engine.UI;
using ElleLin;

public class ShopButton : BlockAndUnlockableMenuButton
{
    protected override System.Action getButtonAction()
    {
        return SideMenu.ShowShop;
    }
}
