/*
 * Side-menu button whose click action opens the blueprints view through SideMenu.ShowBluePrints.
 */
using UnityEngine;
using Doozy.Engine.UI;
using ElleLin;

public class BluePrintButton : BlockAndUnlockableMenuButton
{

    protected override System.Action getButtonAction()
    {
        return SideMenu.ShowBluePrints;
    }
}
