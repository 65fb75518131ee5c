/*
 * Side-menu button whose click action opens the achievements view through
 * SideMenu.ShowAchievements.
 */
using UnityEngine;
using Doozy.Engine.UI;
using ElleLin;

public class AchievementButton : BlockAndUnlockableMenuButton
{
    protected override System.Action getButtonAction()
    {
        return SideMenu.ShowAchievements;
    }
}
