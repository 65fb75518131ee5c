/*
 * A serializable promo entry set in the inspector, giving the image resource name, background
 * color and store URL, exposed read-only for building promo popups.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class PromoData
{
    [SerializeField]
    private string imageName;
    [SerializeField]
    private Color32 backgroundColor;
    [SerializeField]
    private string storeURL;

    public string ImageName
    {
        get { return imageName; }
    }

    public string StoreURL
    {
        get { return storeURL; }
    }

    public Color32 BackgroundColor
    {
        get { return backgroundColor; }
    }
}
