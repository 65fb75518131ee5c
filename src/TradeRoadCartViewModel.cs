/*
 * Wraps one cart shown on a trade road. The cart has an empty "Cart" object that the tween in
 * MovementTween moves, and a separate Image instantiated from a prefab under the same parent,
 * which the owner moves onto the cart each frame. TweenPercentage reports the tween's progress as
 * a fraction, or -1 when there is no tween. Activate and Deactivate only move the cart and show or
 * hide the image, so one instance can be reused many times.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TradeRoadCartViewModel
{
    [SerializeField] private GameObject _gameObject;
    private Image _rawImage;
    private Texture _productIcon;
    private Tween _movementTween;

    public TradeRoadCartViewModel(GameObject rawImagePrefab, Transform parent, Sprite sprite)
    {
        GameObject = new GameObject("Cart");
        GameObject.transform.SetParent(parent);
        RawImage = Object.Instantiate(rawImagePrefab, parent).GetComponent<Image>();
        RawImage.transform.SetParent(parent);
        RawImage.sprite = sprite;
    }
    
    public Tween MovementTween
    {
        get
        {
            return _movementTween;
        }
        set
        {
            _movementTween = value;
        }
    }

    public float TweenPercentage
    {
        get
        {
            if (_movementTween == null)
            {
                return -1;
            }
            else
            {
                // Divides the tween's elapsed position by the length of a single loop, so 1.5
                // seconds into a 3-second tween gives 0.5.
                return _movementTween.fullPosition /  _movementTween.Duration(false);
            }
        }
    }

    public GameObject GameObject
    {
        get
        {
            return _gameObject;
        }
        set
        {
            _gameObject = value;
        }
    }

    public Texture ProductIcon
    {
        get
        {
            return _productIcon;
        }
        set
        {
            _productIcon = value;
        }
    }

    public Image RawImage
    {
        get
        {
            return _rawImage;
        }
        set
        {
            _rawImage = value;
        }
    }

    /// <summary>
    /// Places the cart at the path start before its new tween begins, and shows the image again
    /// after a Deactivate.
    /// </summary>
    public void Activate(Vector3 startPosition)
    {
        GameObject.transform.position = startPosition;
        RawImage.gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        RawImage.gameObject.SetActive(false);
    }
}
