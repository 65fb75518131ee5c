using System;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Settings of the app as a whole. UseAds chooses between video ads and diamonds wherever a
    /// bonus can be had either way.
    /// </summary>
    [Serializable]
    public class ApplicationSettings
    {
        [SerializeField]
        private bool _useAds = true;

        public bool UseAds => _useAds;
    }
}
