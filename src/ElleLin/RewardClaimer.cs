/*
 * Forwards AnimatedButton clicks to the entry's claim action from Start until OnDestroy.
 */
using UnityEngine;

namespace ElleLin
{
    public class RewardClaimer : MonoBehaviour
    {
        [SerializeField] private AnimatedButton _button;
        [SerializeField] private RewardEntry _entry;


        protected virtual void Start()
        {
            // ClaimAction builds a new delegate on each access, but delegates compare by target
            // and method, so the removal in OnDestroy still matches.
            _button.OnClick += _entry.ClaimAction;
        }

        protected virtual void Reset()
        {
            _button = GetComponent<AnimatedButton>();
        }

        protected virtual void OnDestroy()
        {
            _button.OnClick -= _entry.ClaimAction;
        }
    }
}
