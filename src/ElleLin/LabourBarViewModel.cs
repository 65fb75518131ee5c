/*
 * Drives a labour progress bar for the selected producer. A looping DOTween tween moves the fill
 * from 0 to 1, its pace set from the producer's labour rate and its position resynced from the
 * stored labour. Selection changes on TownData swap which ProducerData is observed, and each
 * observed change pushes new speed, fill, animator and particle values. Every fill write also
 * resizes the particle shape and rescales emission. When workers are spent, a coroutine briefly
 * overrides the animator's tap factor with a decaying value.
 */
namespace ElleLin
{
    using TMPro;
    using Zenject;
    using System.Collections;
    using UnityEngine.UI;
    using System.Collections.Generic;
    using UnityUI = UnityEngine.UI;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using DG.Tweening;

    public class LabourBarViewModel : MonoBehaviour
    {
        [Inject]
        public void Construct(TownData townData)
        {
            _townData = townData;
        }

        /// <summary>
        /// Order matters here. The particle modules and base emission rate must be cached before
        /// any fill is written, because every fill write touches them. calculateBarFillAmount
        /// returns at once here since the tween does not exist yet. createTween then starts the
        /// tween at speed 0 while nothing is selected.
        /// </summary>
        public void Start()
        {
            initObserver();
            _emission      = _particleSystem.emission;
            _shapeModule   = _particleSystem.shape;
            // The inspector's rate is kept as the base, and emission is always recomputed from it
            // rather than from the current rate, so repeated fills do not compound.
            _startParticlesOverTime = _emission.rateOverTime.constant;
            _particleSystem.Stop();
            _particleSystem.gameObject.SetActive(false);
            calculateBarFillAmount();
            createTween();
        }

        private void initObserver()
        {
            _townData.ObjectSelectionData.PropertyChanged += onSelectionChange;
        }
        private void initSelectedDataObserver()
        {
            if (_data == null)
            {
                return;
            }
            _data.addObserver(ProducerData.ObservableOptions.TotalLabourPerSecond, onTotalLabourPerSecondChange);
            _data.addObserver(ProducerData.ObservableOptions.LabourNeededPerTick, onMaxLabourChange);
            _data.addObserver(ProducerData.ObservableOptions.TapFactor, onTapFactorChange);
            _data.addObserver(ProducerData.ObservableOptions.WorkersSpent, onWorkersSpentChange);
        }


        public void OnDestroy()
        {
            killTween();
            StopWorkerAddedEffect();
            removeObserver();
            removeSelectedDataObserver();
        }

        private void removeObserver()
        {
            _townData.ObjectSelectionData.PropertyChanged -= onSelectionChange;
        }
        private void removeSelectedDataObserver()
        {
            if (_data == null)
            {
                return;
            }
            _data.removeObserver(ProducerData.ObservableOptions.TotalLabourPerSecond, onTotalLabourPerSecondChange);
            _data.removeObserver(ProducerData.ObservableOptions.LabourNeededPerTick, onMaxLabourChange);
            _data.removeObserver(ProducerData.ObservableOptions.TapFactor, onTapFactorChange);
            _data.removeObserver(ProducerData.ObservableOptions.WorkersSpent, onWorkersSpentChange);
        }

        private void onSelectionChange(object obj, System.ComponentModel.PropertyChangedEventArgs args)
        {
            updateView();
        }
        /// <summary>
        /// Coroutine and observers must be cleared while _data still points at the old producer,
        /// otherwise removal would target the new one and the old subscriptions would stay.
        /// onTapFactorChange runs last and also covers an empty selection by zeroing the animator
        /// and stopping particles.
        /// </summary>
        private void updateView()
        {
            StopWorkerAddedEffect();
            removeSelectedDataObserver();
            fetchProducerData();
            initSelectedDataObserver();
            if (_data != null)
            {
                _barFillTween.timeScale = 0;
                calculateBarFillAmount();
                updateTween();
            }
            onTapFactorChange();
        }
        private void onMaxLabourChange()
        {
            updateTween();
        }
        private void onTotalLabourPerSecondChange()
        {
            updateTween();
        }
        /// <summary>
        /// Also serves as the final refresh after a selection change. The animator is left alone
        /// while the worker-added coroutine runs, because that coroutine writes the real TapFactor
        /// itself when it ends. Particles toggle only on a change of state, so repeated calls with
        /// the same sign do not restart them.
        /// </summary>
        private void onTapFactorChange()
        {
            if (_data == null)
            {
                _animator.SetFloat(_animatorTapFactorParamater, 0);
                _particleSystem.Stop();
            }
            else
            {
                updateTween();
                if (workerAddedCoroutine == null)
                {
                    _animator.SetFloat(_animatorTapFactorParamater, _data.TapFactor);
                }
                if (_data.TapFactor > 0 && _particleSystem.isPlaying == false)
                {
                    _particleSystem.gameObject.SetActive(true);
                    _particleSystem.Play();
                }
                else if (_data.TapFactor <= 0 && _particleSystem.isPlaying == true)
                {
                    _particleSystem.Stop();
                    _particleSystem.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Rate is base times tap factor times fill: a base of 10, TapFactor 0.5 and fill 0.4 give
        /// 2 per second.
        /// </summary>
        private void calculateParticleAmount()
        {
            if (_data == null)
            {
                _emission.rateOverTime = 0f;
            }
            else
            {
                _emission.rateOverTime = _startParticlesOverTime * _data.TapFactor * BarFillAmount;
            }
        }

        private void onWorkersSpentChange()
        {
            StopWorkerAddedEffect();
            workerAddedCoroutine = StartCoroutine(WorkerAddedEffect());
        }

        /// <summary>
        /// Only an object whose exact runtime type is ProducerViewModel counts; a subclass is
        /// treated as no selection and leaves _data null.
        /// </summary>
        private bool fetchProducerData()
        {
            if (_townData.ObjectSelectionData.SelectedObject == null ||
               _townData.ObjectSelectionData.SelectedObject.GetType() != typeof(ProducerViewModel))
            {
                _data = null;
                return false;
            }
            _data = _townData.GetProducerDataOfLocation(((ProducerViewModel)_townData.ObjectSelectionData.SelectedObject).ProducerType);
            return true;
        }
        
        private void killTween()
        {
            if (_barFillTween != null)
            {
                _barFillTween.Kill();
            }
        }
        private void initTween()
        {
            createTween();
        }
        /// <summary>
        /// Does nothing before createTween has run. After setting the speed it snaps the fill back
        /// to the stored labour, so a rate change never leaves the bar at a stale tweened position.
        /// </summary>
        private void updateTween()
        {
            if (_barFillTween == null)
            {
                return;
            }
            _barFillTween.timeScale = calculateSpeed();
            calculateBarFillAmount();
        }

        /// <summary>
        /// The bar's right anchor moves to the fraction, and the particle shape covers the same
        /// fraction of the base rect, shifted by half its width so it grows from the shape origin.
        /// With a width of 200 and amount 0.5, scale.x is 100 and position.x is 50, spanning 0 to
        /// 100.
        /// </summary>
        public void SetBarFillAmount(float amount)
        {
            _anchor.anchorMax = new Vector2(amount, 1f);
            _anchor.sizeDelta = new Vector2(1, 1);
            _shapeMaxScale = new Vector3(_baseRect.rect.width, _baseRect.rect.height, 1);
            _shapeModule.scale = _shapeMaxScale * amount;
            _shapeModule.position = new Vector3(_shapeModule.scale.x/2, 0, 0);
            calculateParticleAmount();
        }

        public void SetBarColor(Color color)
        {
            _bar.color = color;
        }

        private float BarFillAmount
        {
            get
            {
                return _barFillAmount;
            }
            set
            {
                _barFillAmount = value;
                SetBarFillAmount(_barFillAmount);
            }
        }
        /// <summary>
        /// Decays a simulated tap factor from 1 to 0 over _workerAddedEffectDuration seconds and
        /// stops early once the real TapFactor reaches it. With 0.8 seconds, at 0.4 seconds the
        /// simulated value is 0.5, so a real TapFactor of 0.6 ends the effect there.
        /// </summary>
        IEnumerator WorkerAddedEffect()
        {
            WaitForEndOfFrame waiter = new WaitForEndOfFrame();
            float startTime = Time.time;
            float simulatedTapFactor = 1f;
            while (simulatedTapFactor > 0)
            {
                simulatedTapFactor = 1f - Mathf.Clamp01((Time.time - startTime) / _workerAddedEffectDuration);
                if (_data.TapFactor >= simulatedTapFactor)
                {
                    break;
                }
                _animator.SetFloat(_animatorTapFactorParamater, simulatedTapFactor);
                yield return waiter;
            }
            workerAddedCoroutine = null;
            _animator.SetFloat(_animatorTapFactorParamater, _data.TapFactor);
        }

        /// <summary>
        /// Stopping the coroutine skips its final animator write, so updateView calls
        /// onTapFactorChange afterwards to show the real tap factor.
        /// </summary>
        private void StopWorkerAddedEffect()
        {
            if (workerAddedCoroutine != null)
            {
                StopCoroutine(workerAddedCoroutine);
            }
            workerAddedCoroutine = null;
        }

        private void createTween()
        {
            // Speed-based with end value 1 and speed 1, so one loop covers the full bar in one
            // second at time scale 1. The real pace comes from timeScale = labour per second /
            // labour per tick. With 5 per second and 20 per tick that is 0.25, a fill every four
            // seconds. OnStepComplete resyncs to the data each time a loop restarts.
            _barFillTween = DOTween.To(()=>BarFillAmount,(value) => { BarFillAmount = value; }, 1, 1)
                .SetSpeedBased(true)
                .SetEase(Ease.Linear)
                .OnStepComplete(calculateBarFillAmount)
                .SetLoops(-1, LoopType.Restart);
            _barFillTween.timeScale = calculateSpeed();
        }

        /// <summary>
        /// Also the tween's OnStepComplete callback. One loop lasts one second, so the labour ratio
        /// maps straight onto fullPosition. With 5 stored of 20 needed, the value is 0.25, a
        /// quarter through the loop and a quarter-full bar. With no producer the bar empties, but
        /// the tween's position is left where it was.
        /// </summary>
        private void calculateBarFillAmount()
        {
            if (_barFillTween == null)
            {
                return;
            }
            if (_data == null)
            {
                BarFillAmount = 0;
            }
            else
            {
                float val = (float)(_data.CurrentLabour / _data.LabourNeededPerTick);
                _barFillTween.fullPosition = val;
                BarFillAmount = val;
            }
        }

        private float calculateSpeed()
        {
            if (_data == null)
            {
                return 0;
            }
            float val = (float)(_data.TotalLabourPerSecond / _data.LabourNeededPerTick);
            return val;
        }

        private void cwl(float value)
        {
            BarFillAmount = value;
        }

        private TownData    _townData;

        private float       _barFillAmount;
        private float       _workerAddedEffectDuration = .8f;
        [SerializeField]
        private UnityEngine.UI.Image _bar = default;

        [SerializeField]
        private RectTransform _baseRect = default;
        [SerializeField]
        private RectTransform _anchor = default;
        [SerializeField]
        private Animator _animator = default;
        [SerializeField]
        private ParticleSystem _particleSystem = default;
        private Tween        _barFillTween = default;
        private ProducerData _data = default;

        private float        _startParticlesOverTime = default;
        private ParticleSystem.EmissionModule _emission = default;
        private ParticleSystem.ShapeModule _shapeModule = default;
        private Vector3      _shapeMaxScale = default;
        /// <summary>
        /// Non-null while WorkerAddedEffect runs; onTapFactorChange checks it so the two do not
        /// fight over the animator.
        /// </summary>
        private Coroutine workerAddedCoroutine = null;

        private const string _animatorTapFactorParamater = "TapFactor";
    }
}
