/*
 * Shows one floating money and glory amount, formatted by the currency formatting service. It
 * plays its Play animation when spawned from the pool. AnimationFinished raises an event carrying
 * itself, so the spawner can return it to the pool.
 */
using System;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class TickOutputViewModel : MonoBehaviour
    {
        private CurrencyFormattingService _currencyFormattingService;

        [SerializeField]
        private TextMeshProUGUI _moneyText;

        [SerializeField]
        private TextMeshProUGUI _gloryText;

        /// <summary>
        /// The inspector limits this to 3–10. It is the digit count passed to FormatCurrency.
        /// </summary>
        [SerializeField][Range(3, 10)]
        private int _displayDigitsMoney = 3;

        [SerializeField][Range(3, 10)]
        private int _displayDigitsGlory = 3;

        [SerializeField]
        private Animator _animator;

        public event Action<TickOutputViewModel> OnAnimationFinished;

        [Inject]
        private void Construct(CurrencyFormattingService currencyFormattingService)
        {
            _currencyFormattingService = currencyFormattingService;
        }

        public void SetMoney(double amount)
        {
            var result = _currencyFormattingService.FormatCurrency(amount, _displayDigitsMoney);
            _moneyText.text = result.FormattedNumberString;
        }

        public void SetGlory(double amount)
        {
            var result = _currencyFormattingService.FormatCurrency(amount, _displayDigitsGlory);
            _gloryText.text = result.FormattedNumberString;
        }

        public void AnimationFinished()
        {
            OnAnimationFinished?.Invoke(this);
        }

        public void PlayAnimation()
        {
            _animator.SetTrigger("Play");
        }

        public class Factory : PlaceholderFactory<TickOutputViewModel>
        {
        }

        /// <summary>
        /// The pool hides items when they are created and despawned, and shows them on reinitialize
        /// and spawn; spawning also starts the animation. Each hook first checks the item and its
        /// GameObject, so a destroyed item is skipped.
        /// </summary>
        public class Pool : MemoryPool<TickOutputViewModel>
        {
            protected override void OnDespawned(TickOutputViewModel item)
            {
                base.OnDespawned(item);
                if (item == null || item.gameObject == null) return;
                item.gameObject.SetActive(false);
            }
                        
            protected override void Reinitialize(TickOutputViewModel item)
            {
                base.Reinitialize(item);
                if (item == null || item.gameObject == null) return;
                item.gameObject.SetActive(true);
            }

            protected override void OnSpawned(TickOutputViewModel item)
            {
                base.OnSpawned(item);
                if (item == null || item.gameObject == null) return;
                item.gameObject.SetActive(true);
                item.PlayAnimation();
            }

            protected override void OnCreated(TickOutputViewModel item)
            {
                base.OnCreated(item);
                if (item == null || item.gameObject == null) return;
                item.gameObject.SetActive(false);
            }
        }
    }
}
