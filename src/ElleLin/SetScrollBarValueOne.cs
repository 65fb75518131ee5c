/*
 * Sets the assigned scrollbar to its maximum value of 1 once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    public class SetScrollBarValueOne : UnityEngine.MonoBehaviour
    {
        [SerializeField] private Scrollbar _bar;

        private void Start()
        {
            _bar.value = 1;
        }
    }
}
