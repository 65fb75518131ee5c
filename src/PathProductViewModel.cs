/*
 * Holds one product moving along a path as two objects: an empty world-space GameObject that the
 * path tween moves, and a UI Image on the canvas that the path view places at the object's screen
 * position. Activate and Deactivate show and hide only the image, so pooled instances keep their
 * objects for reuse.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[System.Serializable]
public class PathProductViewModel
{
    [SerializeField]
    private GameObject _gameObject;
    private Image _rawImage;
    private Texture _productIcon;
    private Tween _movementTween;

    public PathProductViewModel(GameObject rawImagePrefab, Transform parent, Sprite sprite)
    {
        GameObject = new GameObject("Product");
        GameObject.transform.SetParent(parent);

        RawImage = Object.Instantiate(rawImagePrefab, parent).GetComponent<Image>();
        RawImage.sprite= sprite;
    }

    public Tween MovementTween
    {
        get { return _movementTween; }
        set { _movementTween = value; }
    }
    
    /// <summary>
    /// Fraction of the tween completed, from fullPosition divided by duration. It is -1 when no
    /// tween has been assigned.
    /// </summary>
    public float TweenPercentage
    {
        get
        {
            if(_movementTween == null) return -1;
            else return _movementTween.fullPosition/_movementTween.Duration();
        }
    }

    public GameObject GameObject
    {
        get { return _gameObject; }
        set { _gameObject = value; }
    }

    public Texture ProductIcon
    {
        get { return _productIcon; }
        set { _productIcon = value; }
    }

    public Image RawImage
    {
        get { return _rawImage; }
        set { _rawImage = value; }
    }

    /// <summary>
    /// Moves the world object to the path start before the new tween begins, so reused products do
    /// not start where their last trip ended.
    /// </summary>
    public void Activate(Vector3 startPosition)
    {
        if(GameObject == null) return;
        GameObject.transform.position = startPosition;
        RawImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides only the image. The world object stays in place until Activate moves it again.
    /// </summary>
    public void Deactivate()
    {
        RawImage.gameObject.SetActive(false);
    }

}
