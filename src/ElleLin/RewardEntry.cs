/*
 * Base class for a claimable reward. It holds Claimable and Claimed flags that raise change
 * events, and runs a claim sequence: OnBeforeClaim, then the subclass's doClaim, then OnClaim.
 */
using System;
using UnityEngine;

namespace ElleLin
{
    public abstract class RewardEntry : MonoBehaviour, IIndexedElement
    {
        public event Action OnClaimableChange;
        public event Action OnClaimedChange;

        private bool _claimable;
        private bool _claimed;

        public abstract int SortingPosition { get; }
        public int Index => SortingPosition;

        public bool Claimable
        {
            get => _claimable;
            set
            {
                // Setting the same value again raises no event.
                if (_claimable == value)
                    return;
                _claimable = value;
                OnClaimableChange?.Invoke();
            }
        }

        public bool Claimed
        {
            get => _claimed;
            set
            {
                if (_claimed == value)
                    return;
                _claimed = value;
                OnClaimedChange?.Invoke();
            }
        }

        public event Action OnBeforeClaim;
        public event Action OnClaim;

        /// <summary>
        /// Exposed as a delegate so buttons can subscribe to it directly, as RewardClaimer does.
        /// </summary>
        public Action ClaimAction => claimReward;

        private void claimReward()
        {
            // Claims are ignored unless Claimable is true; this method changes neither flag
            // itself.
            if (!Claimable)
                return;
            OnBeforeClaim?.Invoke();
            doClaim();
            OnClaim?.Invoke();
        }

        protected abstract void doClaim();
    }
}
