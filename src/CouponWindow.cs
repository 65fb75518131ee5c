/*
 * UI window for entering a coupon code. SetWindow resets listeners and texts and leaves Redeem
 * disabled, and CheckCode enables it only for a matching code. Redeem hands off to the registered
 * CouponModule, which reads InputField and writes MessageText. Closing raises the module's close
 * event and destroys the window. After a server error the send button can be rewired to open a
 * support ticket through a Redeemer in the scene.
 */
using System.Text.RegularExpressions;
using Alvario.Modules.Core;
using UnityEngine;
using UnityEngine.UI;

public class CouponWindow : MonoBehaviour
{
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button sendButton;

    [SerializeField]
    private Text sendButtonText;

    public InputField InputField;

    public Text MessageText;

    /// <summary>
    /// Three groups of four ASCII letters or digits joined by hyphens, e.g. AB12-cd34-EF56; the
    /// anchors reject any extra characters before or after.
    /// </summary>
    private string controlPattern = @"^[a-zA-Z0-9]{4}\-[a-zA-Z0-9]{4}\-[a-zA-Z0-9]{4}$";

    public void SetWindow()
    {
        this.closeButton.onClick.RemoveAllListeners();
        this.closeButton.onClick.AddListener(this.CloseThisWindow);

        this.sendButton.onClick.RemoveAllListeners();
        this.sendButton.onClick.AddListener(this.StartCouponChecking);

        this.sendButton.interactable = false;

        this.sendButtonText.text = "Redeem";

        this.MessageText.text = "Please enter your couponcode below";

        this.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1024, 768);
    }

    public void CheckCode()
    {
        if (Regex.IsMatch(this.InputField.text, controlPattern))
        {
            this.sendButton.interactable = true;
        }
        else
        {
            this.sendButton.interactable = false;
        }
    }

    private void StartCouponChecking()
    {
        ModuleManager.GetModule<Alvario.Modules.Coupons.CouponModule>().StartCouponChecking();
    }

    private void CloseThisWindow()
    {
        if (ModuleManager.GetModule<Alvario.Modules.Coupons.CouponModule>().OnCloseCouponWindow != null)
        {
            ModuleManager.GetModule<Alvario.Modules.Coupons.CouponModule>().OnCloseCouponWindow();
        }

        Destroy(gameObject);
    }

    public void SetSendButtonAsErrorSendButton()
    {
        sendButtonText.text = "yes";
        sendButton.onClick.RemoveAllListeners();
        sendButton.onClick.AddListener(FindObjectOfType<Redeemer>().OpenTicket);
    }
}
