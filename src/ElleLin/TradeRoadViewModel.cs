/*
 * Shows one trade road between the towns startID and endID: a solid line when the road is enabled,
 * otherwise a dotted line, plus a bonus label and carts moving along the path. Start lets the base
 * class fetch the TradeRoadData and run checkStatus, then records the lines' starting alpha, runs
 * checkStatus again, fills the label and sets the dash count. It then subscribes to the road's
 * Enabled and TradeBonus changes and to the end town's build data, and OnDestroy removes those
 * subscriptions. While the end town is being built and the start town is built, a coroutine fades
 * the solid line over the dotted one by build progress. In LateUpdate an enabled road spawns carts
 * at _cartsPerSecond, tweens them along _waypoints and recycles them through a queue.
 */
using DG.Tweening;
using CalraNex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace ElleLin
{
    [System.Serializable]
    public class TradeRoadViewModel : CurvedPathViewModel
    {
        protected KingdomData _kingdomData;
        public bool reuseTradeBoniDisplayPosition;
        [SerializeField] protected LineRenderer _dottedLineRenderer;
        private Coroutine buildCoroutine;
        protected TradeRoadData _tradeRoadData;

        /// <summary>
        /// Fraction along the path, from 0 to 1, where CalculateBoniDisplayPosition places this
        /// object and with it the label.
        /// </summary>
        public float positionOfTradeBoniDisplay = 0.65f;
        public string startID;
        public string endID;

        [SerializeField] private GameObject _canvasObject;
        [SerializeField] private TextMeshPro _tradeBonusText;
        [SerializeField] private ContentSizeFitter _tradeBonusContentSizeFitter;

        private float _secondsSinceLastProductSpawned;
        private Queue<TradeRoadCartViewModel> _inactiveImages = new Queue<TradeRoadCartViewModel>();
        [SerializeField] private List<TradeRoadCartViewModel> _activeImages = new List<TradeRoadCartViewModel>();
        [SerializeField] [HideInInspector] private Canvas _canvas;
        [SerializeField] private GameObject _rawImagePrefab;
        public Sprite cartSprite;

        /// <summary>
        /// Set in Start to the alpha of each gradient's first key; the fade and the reset write
        /// these values back into the gradients.
        /// </summary>
        private float filledAlphaStartValue = 255f;
        private float dottedAlphaStartValue = 255f;

        [SerializeField] protected Color _enabledColor = Color.white;
        [SerializeField] private float _iconTweenDuration = 3f;
        [SerializeField] private float _cartsPerSecond = 0.5f;
        
        /// <summary>
        /// fetchPathData reads the trade network from _kingdomData, so injection must happen before
        /// Start.
        /// </summary>
        [Zenject.Inject]
        public void Construct(KingdomDataRepository kingdomDataRepository)
        {
            _kingdomData = kingdomDataRepository.Data;
        }

        protected override void Start()
        {
            base.Start();
            setStartAlphaValues();
            // checkStatus runs a second time, after base.Start, so any fade started there is
            // stopped and restarted with the start alpha values now captured.
            checkStatus();
            applyTradeBonus();
            initDottedLine();

            _tradeRoadData.addObserver(TradeRoadData.ObservableOptions.Enabled, checkStatus);
            _tradeRoadData.addObserver(TradeRoadData.ObservableOptions.TradeBonus, applyTradeBonus);
            // The string handler reacts only to BuildingStarted and ReadyToFinishBuilding, so
            // build progress on the end town restarts the visualisation even when Enabled stays
            // the same.
            _tradeRoadData.EndTown.TownBuildData.PropertyChanged += checkStatus;
        }

        /// <summary>
        /// Sets the shader's dash count from the serialized _length. With _length 30, _Spacing 0.5
        /// and a dash period of 2, it asks for RoundToInt(30 * 0.5 / 2), which is 8 repeats.
        /// </summary>
        private void initDottedLine()
        {
            float dashFillSpacing = _dottedLineRenderer.material.GetFloat("_Spacing");
            int waypointSize = _dottedLineRenderer.positionCount;
            float spacing = 2;

            _dottedLineRenderer.material.SetFloat("_RepeatCount", Mathf.RoundToInt(_length * (1-dashFillSpacing) / spacing));
        }

        /// <summary>
        /// Running cart tweens are killed before their objects are destroyed, so their OnComplete
        /// callbacks do not recycle destroyed carts.
        /// </summary>
        protected virtual void OnDestroy()
        {
            foreach (TradeRoadCartViewModel product in _activeImages)
            {
                if(product.MovementTween != null)
                {
                    product.MovementTween.Kill();
                }
                Destroy(product.GameObject);
            }

            if (buildCoroutine != null)
            {
                StopCoroutine(buildCoroutine);
                buildCoroutine = null;
            }
            
            _tradeRoadData.removeObserver(TradeRoadData.ObservableOptions.Enabled, checkStatus);
            _tradeRoadData.removeObserver(TradeRoadData.ObservableOptions.TradeBonus, applyTradeBonus);
            _tradeRoadData.EndTown.TownBuildData.PropertyChanged -= checkStatus;
        }

        /// <summary>
        /// Tweens move carts on their own; this only spawns new carts and keeps their images in
        /// step, and only while the road is enabled.
        /// </summary>
        private void LateUpdate()
        {
            if (_tradeRoadData.Enabled)
            {
                checkSpawnIcons();
                checkActiveIcons();
            }
        }

        protected override void fetchPathData()
        {
            // Throws when the network has no road for this pair, which also stops the rest of
            // Start.
            _tradeRoadData = _kingdomData.TradeNetwork.GetRoad(startID, endID);
            if (_tradeRoadData == null)
            {
                throw new Exception($"There is no trade road for StartTown {startID} and EndTown {endID}");
            }
        }

        private void checkStatus(object obj, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != TownBuildData.ObservableOptions.BuildingStarted && args.PropertyName != TownBuildData.ObservableOptions.ReadyToFinishBuilding)
            {
                return;
            }
            checkStatus();
        }

        /// <summary>
        /// A running fade is stopped and both lines are reset to their start alpha before deciding
        /// again, so repeated calls never leave two coroutines running. An enabled road shows the
        /// solid line and the label. Otherwise the dotted line is shown and the fade restarts if
        /// the end town is being built.
        /// </summary>
        protected override void checkStatus()
        {
            _canvasObject.gameObject.SetActive(_tradeRoadData.Enabled);

            if (buildCoroutine != null)
            {
                StopCoroutine(buildCoroutine);
                buildCoroutine = null;
                ResetLineRenderers();
            }

            if (_tradeRoadData.Enabled)
            {
                _lineRenderer.gameObject.SetActive(true);
                _dottedLineRenderer.gameObject.SetActive(false);
            }
            else
            {
                _lineRenderer.gameObject.SetActive(false);
                _dottedLineRenderer.gameObject.SetActive(true);
                StartBuildVisualisationCoroutine();
            }
        }

        protected void applyTradeBonus()
        {
            // The bonus is shown as a percentage, so a TradeBonus of 0.25 shows "+ 25%". The size
            // fitter then resizes the label to the new text.
            if (_tradeBonusText.text != null)
            {
                _tradeBonusText.text =
                    "+ " + (_tradeRoadData.TradeBonus * 100.0f).ToString() + "%";
                _tradeBonusContentSizeFitter.SetLayoutHorizontal();
            }
        }

        private void StartBuildVisualisationCoroutine()
        {
            TownData endTown = _tradeRoadData.EndTown;
            TownData startTown = _tradeRoadData.StartTown;
            // The fade starts only for a road that is off, whose end town has started building and
            // whose start town is already built.
            if (!_tradeRoadData.Enabled && endTown.TownBuildData.BuildingStarted && startTown.TownBuildData.Built)
            {
                buildCoroutine = StartCoroutine(UpdateBuildVisualisation());
            }
        }

        /// <summary>
        /// Progress is the time elapsed since TimeBuildingStarted divided by the whole build span,
        /// so halfway through the build gives 0.5. After progress passes 1 the loop keeps running
        /// each fixed step while SetBuildProcessPercentage only resets the lines, and it ends only
        /// when checkStatus or OnDestroy stops it. If the clock has not yet passed the start time,
        /// the loop ends at once.
        /// </summary>
        private IEnumerator UpdateBuildVisualisation()
        {
            TownData endTown = _tradeRoadData.EndTown;
            TownData startTown = _tradeRoadData.StartTown;
            float totalBuildProcessTime = (float)(endTown.TownBuildData.TimeTownBuildingIsFinished.Subtract(endTown.TownBuildData.TimeBuildingStarted).TotalSeconds);

            while(TimeSyncService.Instance.Now > endTown.TownBuildData.TimeBuildingStarted)
            {
                float currentBuildProcessTime = (float)(TimeSyncService.Instance.Now.Subtract(endTown.TownBuildData.TimeBuildingStarted).TotalSeconds);

                float buildProcess = currentBuildProcessTime / totalBuildProcessTime;
                SetBuildProcessPercentage(buildProcess);
                yield return new WaitForFixedUpdate();
            }
        }

        /// <summary>
        /// The solid line keeps full alpha up to the progress point and then fades to 0 at the end.
        /// The dotted line is 0 at the progress point and rises to full at the end. At 0.4 the
        /// first 40% looks solid and the rest blends toward dotted.
        /// </summary>
        private void SetBuildProcessPercentage(float value)
        {
            if(value < 1)
            {
                Gradient lineGradient = _lineRenderer.colorGradient;
                Gradient dottedLineGradient = _dottedLineRenderer.colorGradient;
                lineGradient.SetKeys(
               _lineRenderer.colorGradient.colorKeys,
               new GradientAlphaKey[] { new GradientAlphaKey(filledAlphaStartValue, value), new GradientAlphaKey(0.0f, 1f) });
                dottedLineGradient.SetKeys(
                    _dottedLineRenderer.colorGradient.colorKeys,
                    new GradientAlphaKey[] { new GradientAlphaKey(0.0f, value), new GradientAlphaKey(dottedAlphaStartValue, 1f) });
                _lineRenderer.colorGradient = lineGradient;
                _dottedLineRenderer.colorGradient = dottedLineGradient;
            }
            else
            {
                ResetLineRenderers();
            }
        }

        private void ResetLineRenderers()
        {
            Gradient lineGradient = _lineRenderer.colorGradient;
            Gradient dottedLineGradient = _dottedLineRenderer.colorGradient;
            lineGradient.SetKeys(
                _lineRenderer.colorGradient.colorKeys,
                new GradientAlphaKey[] { new GradientAlphaKey(filledAlphaStartValue, 1f) });
            dottedLineGradient.SetKeys(
                _dottedLineRenderer.colorGradient.colorKeys,
                new GradientAlphaKey[] { new GradientAlphaKey(dottedAlphaStartValue, 1f) });
            _lineRenderer.colorGradient = lineGradient;
            _dottedLineRenderer.colorGradient = dottedLineGradient;
        }

        /// <summary>
        /// Takes each line's first alpha key, or 1 when a gradient has no keys, so resets restore
        /// the alpha that was set up on the renderer.
        /// </summary>
        private void setStartAlphaValues()
        {
            if(_lineRenderer.colorGradient.alphaKeys.Length > 0)
            {
                filledAlphaStartValue = _lineRenderer.colorGradient.alphaKeys[0].alpha;
            } else
            {
                filledAlphaStartValue = 1;
            }
            if(_dottedLineRenderer.colorGradient.alphaKeys.Length > 0)
            {
                dottedAlphaStartValue = _dottedLineRenderer.colorGradient.alphaKeys[0].alpha;
            } 
            else
            {
                dottedAlphaStartValue = 1;
            }
        }

        /// <summary>
        /// Spawns at most one cart per frame. At 0.5 carts per second a cart appears every 2
        /// seconds, and the timer restarts at 0, dropping any overshoot. A rate of 0 or less spawns
        /// nothing.
        /// </summary>
        private void checkSpawnIcons()
        {
            float productionsPerSecond = _cartsPerSecond;
            if(productionsPerSecond > 0)
            {
                _secondsSinceLastProductSpawned += Time.deltaTime;
                if ( _secondsSinceLastProductSpawned >= (1 / productionsPerSecond) )
                {
                    addIcon();
                    _secondsSinceLastProductSpawned = 0;
                }
            }
        }

        /// <summary>
        /// Reuses a queued cart when one exists and otherwise builds a new one. It then tweens the
        /// cart's transform linearly through _waypoints over _iconTweenDuration seconds with
        /// InOutSine easing and returns it to the queue when the tween completes. _waypoints must
        /// hold at least one point, because the cart starts at index 0.
        /// </summary>
        private void addIcon()
        {
            TradeRoadCartViewModel newIcon = null;
            if (_inactiveImages.Count > 0)
            {
                newIcon = _inactiveImages.Dequeue();
            }
            if (newIcon == null)
            {
                newIcon = new TradeRoadCartViewModel(_rawImagePrefab, _canvasObject.transform, cartSprite);
            }
            _activeImages.Add(newIcon);
            newIcon.Activate(_waypoints[0]);
            newIcon.MovementTween = newIcon.GameObject.transform.DOPath(_waypoints, _iconTweenDuration, PathType.Linear, PathMode.Ignore).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                recycleIcon(newIcon);
            });
        }

        /// <summary>
        /// Only the image is hidden, while the cart object stays; the finished tween reference is
        /// replaced when the cart is reused.
        /// </summary>
        private void recycleIcon(TradeRoadCartViewModel product)
        {
            _activeImages.Remove(product);
            _inactiveImages.Enqueue(product);
            product.Deactivate();
        }

        /// <summary>
        /// The images are separate from the cart objects that the tweens move, so each frame copies
        /// the tweened position onto the image and sets its alpha from _pathPositionToAlpha at the
        /// cart's progress. A null cart or a missing main camera ends this pass for the rest of the
        /// list.
        /// </summary>
        private void checkActiveIcons()
        {
            if (_inactiveImages == null)
            {
                DevDebug.LogError("Products list is not initialized!");
                return;
            }

            foreach (TradeRoadCartViewModel product in _activeImages)
            {
                if (product == null || Camera.main == null)
                {
                    return;
                }
                product.RawImage.transform.position = product.GameObject.transform.position;
                adjustProductImageColor(product);
            }
        }

        private void adjustProductImageColor(TradeRoadCartViewModel icon)
        {
            // TweenPercentage is -1 for a cart without a tween, in which case the curve is sampled
            // outside 0..1.
            float a = _pathPositionToAlpha.Evaluate(icon.TweenPercentage);
            icon.RawImage.color = new Color(icon.RawImage.color.r, icon.RawImage.color.g, icon.RawImage.color.b, a);
        }

        public void CalculateBoniDisplayPosition()
        {
            CalculateBoniDisplayPosition(positionOfTradeBoniDisplay);
        }

        /// <summary>
        /// Stores the fraction and places this object on the same curve that
        /// GetPathPositionByPercentage uses, but without clamping. For example, 0.65 puts it 65% of
        /// the way along, lifted by the curve height at that point.
        /// </summary>
        public void CalculateBoniDisplayPosition(float positionOfTradeBoniDisplay)
        {
            this.positionOfTradeBoniDisplay = positionOfTradeBoniDisplay;
            gameObject.transform.position = StartPosition + ((TargetPosition - StartPosition) * positionOfTradeBoniDisplay) + Vector3.up * _shapeCurve.Evaluate(positionOfTradeBoniDisplay) * _shapeCurveHeight;
        }

        /// <summary>
        /// Copies the same waypoints into the dotted renderer, so both lines trace one path.
        /// </summary>
        public override void CalculateVertexPositions()
        {
            base.CalculateVertexPositions();
            if(_waypoints != null)
            {
                this._dottedLineRenderer.positionCount = _waypoints.Length;
                this._dottedLineRenderer.SetPositions(_waypoints);
            }
        }

        /// <summary>
        /// Works like initDottedLine, but it measures the length by summing the gaps between the
        /// dotted renderer's current positions instead of using _length.
        /// </summary>
        public void SetupDottedLine()
        {
            float dashFillSpacing = _dottedLineRenderer.material.GetFloat("_Spacing");
            int waypointSize = _dottedLineRenderer.positionCount;
            float spacing = 2;
            float tpdiff = 0;
            Vector3 prevWaypoint = Vector3.zero;
            Vector3 currentWaypoint = Vector3.zero;
            for (int i = 0; i < waypointSize; i++)
            {
                currentWaypoint = _dottedLineRenderer.GetPosition(i);
                if (i > 0)
                {
                    tpdiff += Vector3.Distance(prevWaypoint, currentWaypoint);
                }
                prevWaypoint = currentWaypoint;
            }

            _dottedLineRenderer.material.SetFloat("_RepeatCount", Mathf.RoundToInt(tpdiff * (1 - dashFillSpacing) / spacing));
        }

        /// <summary>
        /// Runs when the inspector changes a value, so editing positionOfTradeBoniDisplay or the
        /// path ends moves the label right away in the editor.
        /// </summary>
        private void OnValidate()
        {
            CalculateBoniDisplayPosition(positionOfTradeBoniDisplay);
        }
    }

}
