/*
 * Base for side-menu buttons: it finds the scene's SideMenu lazily, shows or hides an optional
 * badge, and switches the Button's interactable flag.
 */
using SimpleUI;
using UnityEngine;
using Doozy.Engine.UI;
using ElleLin;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour
{
    SideMenu _sideMenu;

    [SerializeField]
    private Badge badge;
    
    [SerializeField]
    private Button button;

    /// <summary>
    /// The found SideMenu is cached; with none in the scene, every access throws
    /// MissingComponentException instead of returning null.
    /// </summary>
    public SideMenu SideMenu
    {
        get
        {
            if (_sideMenu == null)
                _sideMenu = FindObjectOfType<SideMenu>();
            if (_sideMenu == null)
            {
                throw new MissingComponentException($"{GetType()} - No SideMenu found");
            }

            return _sideMenu;
        }
    }

    /// <summary>
    /// Show and hide do nothing when no badge is assigned.
    /// </summary>
    public void ShowBadge()
    {
        if (badge == null)
            return;
        badge.gameObject.SetActive(true);
    }

    public void HideBadge()
    {
        if (badge == null)
            return;
        badge.gameObject.SetActive(false);
    }

    /// <summary>
    /// The serialized button must be assigned, since it is used without a null check.
    /// </summary>
    public void EnableButton()
    {
        this.button.interactable = true;
    }

    public void DisableButton()
    {
        this.button.interactable = false;
    }

    public string BadgeText
    {
        set { badge.Text = value; }
    }
}
