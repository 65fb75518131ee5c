using System;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// A component that provides a text, for instance a parameter of LocalizeWithParameters, and
    /// tells its listeners each time that text changes.
    /// </summary>
    public abstract class Localizable : MonoBehaviour
    {
        public event Action<Localizable> OnLocalized;

        public abstract string LocalizedText { get; }

        protected void invokeOnLocalized()
        {
            if (OnLocalized != null)
                OnLocalized(this);
        }
    }
}
