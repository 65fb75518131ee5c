/*
 * A popup view whose background tint, sprite and open and close buttons are set through its
 * methods after creation. Its back action plays the out animation. Instances come from the nested
 * Factory.
 */
using System;
using ElleLin;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class PromoPopup : DoozyUIPopupViewModel
{
    [SerializeField]
    private Image background;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button openButton;
    
    public class Factory : PlaceholderFactory<PromoPopup>
    {
        
    }

    protected override Action getBackAction()
    {
        return StartOutAnimation;
    }

    public void SetColor(Color32 color)
    {
        background.color = color;
    }

    public void SetImage(Sprite sprite)
    {
        image.sprite = sprite;
    }

    public void SetOpenAction(Action openAction)
    {
        // Each call adds another listener, so calling it twice runs both actions on a single
        // click.
        openButton.onClick.AddListener(() =>
        {
            openAction();
        });
    }

    public void SetCloseAction(Action closeAction)
    {
        closeButton.onClick.AddListener(() =>
        {
            closeAction();
        });
    }
}
