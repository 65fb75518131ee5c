/*
 * Puts a randomly chosen sprite from an inspector list on an Image whenever ChooseImage is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    public class RandomImageSwitcher : MonoBehaviour
    {
        [SerializeField] private Image _image;
        [SerializeField] private List<Sprite> _sprites = new List<Sprite>();

        public void ChooseImage()
        {
            if (_sprites.Count == 0)
            {
                throw new Exception("There is no sprite to choose from.");
            }
            // Random.Range with int arguments excludes the upper bound, so with 3 sprites the
            // index is 0, 1 or 2.
            _image.sprite = _sprites.ElementAt(UnityEngine.Random.Range(0, _sprites.Count));
        }
    }
}
