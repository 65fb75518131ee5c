/*
 * Menu button that opens the settings view when its AnimatedButton raises OnClick, subscribing in
 * Start and unsubscribing in OnDestroy.
 */
using ElleLin;
using UnityEngine;

public class SettingsButton : MenuButton
{
    [SerializeField]
    private AnimatedButton animatedButton;

    protected virtual void Start()
    {
        animatedButton.OnClick += ShowSettings;
    }

    protected virtual void OnDestroy()
    {
        animatedButton.OnClick -= ShowSettings;
    }

    public void ShowSettings()
    {
        SideMenu.ShowSettings();
    }
}
