/*
 * Side-menu button that opens the world map and is shown only while the main menu handler allows
 * region navigation. Start subscribes to the kingdom-navigation option's changes before the base
 * Start runs and then sets visibility. Each change reapplies visibility and re-evaluates the base
 * active state.
 */
using UnityEngine;
using ElleLin;
using Doozy.Engine.UI;
using Zenject;

public class WorldMapButton : BlockAndUnlockableMenuButton
{
    private MainMenuHandler _mainMenuHandler;

    [Inject]
    private void Construct(MainMenuHandler mainMenuHandler)
    {
		_mainMenuHandler = mainMenuHandler;
    }

    protected override void Start()
    {
        _mainMenuHandler.addObserver(MainMenuHandler.ObservableOptions.AllowKingdomNavigation, onKingdomNavigationAllowedChange);
        base.Start();
		gameObject.SetActive(_mainMenuHandler.NavigateToRegionAllowed);
    }

    /// <summary>
    /// The subscription ends here rather than on disable; otherwise SetActive(false) would cut the
    /// button off from the notification that reactivates it.
    /// </summary>
    protected override void OnDestroy()
    {
        _mainMenuHandler.removeObserver(MainMenuHandler.ObservableOptions.AllowKingdomNavigation, onKingdomNavigationAllowedChange);
        base.OnDestroy();
    }

    protected override System.Action getButtonAction()
    {
        return SideMenu.ShowWorldMap;
    }

    private void onKingdomNavigationAllowedChange()
    {
        gameObject.SetActive(_mainMenuHandler.NavigateToRegionAllowed);
        checkActiveState();
    }

    /// <summary>
    /// Both the base conditions and the region-navigation permission must hold.
    /// </summary>
    protected override bool Active { get { return base.Active && _mainMenuHandler.NavigateToRegionAllowed; } }
}
