/*
 * Side-menu button that leads back to the last town and is shown only while the main menu handler
 * allows town navigation. Start subscribes to that option's changes before the base Start runs and
 * then sets visibility. Each change reapplies visibility and re-evaluates the base active state.
 */
using UnityEngine;
using Doozy.Engine.UI;
using ElleLin;
using Zenject;

public class LastTownButton : BlockAndUnlockableMenuButton
{
    private MainMenuHandler _mainMenuHandler;

    [Inject]
    private void Construct(MainMenuHandler mainMenuHandler)
    {
        _mainMenuHandler = mainMenuHandler;
    }

    protected override void Start()
    {
        _mainMenuHandler.addObserver(MainMenuHandler.ObservableOptions.AllowTownNavigation, onLastTownNavigationAllowedChange);
        base.Start();
        gameObject.SetActive(_mainMenuHandler.NavigateToLastTownAllowed);
    }

    /// <summary>
    /// The subscription ends here rather than on disable; otherwise SetActive(false) would cut the
    /// button off from the notification that reactivates it.
    /// </summary>
    protected override void OnDestroy()
    {
        _mainMenuHandler.removeObserver(MainMenuHandler.ObservableOptions.AllowTownNavigation, onLastTownNavigationAllowedChange);
        base.OnDestroy();
    }

    protected override System.Action getButtonAction()
    {
        return SideMenu.ShowLastTown;
    }

    private void onLastTownNavigationAllowedChange()
    {
        gameObject.SetActive(_mainMenuHandler.NavigateToLastTownAllowed);
        checkActiveState();
    }

    /// <summary>
    /// Both the base conditions and the town-navigation permission must hold.
    /// </summary>
    protected override bool Active { get { return base.Active && _mainMenuHandler.NavigateToLastTownAllowed; }  }
   
}
