/*
 * Draws one production path between two producers as a coloured line with direction arrows, and
 * moves product icons along it. Zenject injects the canvas, town data and services in Construct,
 * which also captures the line's starting gradient as a template. Start subscribes to path data,
 * camera zoom and unlock-condition changes, then places the arrows. After that, LateUpdate spawns
 * products on a timer and keeps their screen images, alpha and speed in step with the path's
 * efficiency and tap factor. Products are pooled: a finished tween moves a product from the active
 * list into the inactive queue for reuse. OnDestroy undoes the subscriptions only if Start has
 * run.
 */
using UnityEngine;
using UnityEngine.UI;
using CalraNex;
using System.Collections.Generic;
using DG.Tweening;
using Zenject;

namespace ElleLin
{
    [System.Serializable]
    [RequireComponent(typeof(LineRenderer))]
    public class ProductPathViewModel : CurvedPathViewModel
    {
        /// <summary>
        /// Maps the path's clamped efficiency to the line colour.
        /// </summary>
        protected ColorSelection _colorSelection;
        TownViewCameraHandler _cameraHandler;
        UnlockConditionsTemplateRepository _unlockConditionsTemplateRepository;
        TownData _townData;

        [SerializeField]
        protected float _animationBaseDuration = 10;
        [SerializeField]
        protected float _pathStandardLength = 30;
        [SerializeField]
        protected float _productSpawnRateFactor = 0.3f;
        [SerializeField]
        protected float _productEfficiencyMultiplier = 1;
        [SerializeField]
        public float _productSpeedTapFactorMultiplier = 1;
        /// <summary>
        /// Maps the current camera zoom to line alpha when the path is not permanently visible.
        /// </summary>
        [SerializeField]
        protected AnimationCurve _zoomToAlpha;

        /// <summary>
        /// True while products should be spawned, set from path state and the end producer's tap
        /// factor.
        /// </summary>
        bool _animateProductImages;
        float _secondsSinceLastProductSpawned;
        /// <summary>
        /// Pool of finished products that can be reused before a new one is created.
        /// </summary>
        private Queue<PathProductViewModel> _inactiveProducts = new Queue<PathProductViewModel>();
        [SerializeField]
        private List<PathProductViewModel> _activeProducts = new List<PathProductViewModel>();
        [SerializeField]
        private List<Image> _arrowImages = new List<Image>();
        
        [SerializeField, HideInInspector]
        private Canvas _canvas;
        [SerializeField]
        private GameObject _rawImagePrefab;

        [SerializeField]
        public ProductTemplate Product;
        ProductionPathData _productionPathData;
        [SerializeField]
        public PathProductPair PathProductPair;
        [SerializeField]
        private GameObject _arrowPrefab;
        float distanceBetweenArrows;
        UnlockConditionType _unlockConditionType = UnlockConditionType.ProductPaths;
        Condition _condition; 
        /// <summary>
        /// Template gradient read from the line renderer in Construct. Its key times and base
        /// alphas are kept on every recolour.
        /// </summary>
        Gradient _gradient;
        [SerializeField]
        protected Color _disabledColor = Color.gray;
        /// <summary>
        /// Guards OnDestroy so that observers added in Start are only removed when they were
        /// actually added.
        /// </summary>
        private bool _startCalled;

        public ProductPathViewModel(){}

        [Inject]
        public void Construct([Inject(Id = "ProductPathCanvas")]Canvas canvas, TownData townData, ColorSelection colorSelection, TownViewCameraHandler cameraHandler, UnlockConditionsTemplateRepository unlockConditionsTemplateRepository)
        {
            _canvas = canvas;
            _townData = townData;
            _colorSelection = colorSelection;
            _cameraHandler = cameraHandler;
            _unlockConditionsTemplateRepository = unlockConditionsTemplateRepository;
            _gradient = _lineRenderer.colorGradient;
        }

        /// <summary>
        /// Subscribes before the first state checks so that later changes are not missed.
        /// onConditionStatusChanged may deactivate this object when the unlock condition is unmet.
        /// checkStatus runs last, after the arrows exist, so it can recolour and toggle them.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            _startCalled = true;

            _productionPathData.addObserver(ProductionPathData.ObservableOptions.PathEnabled, checkStatus);
            _productionPathData.addObserver(ProductionPathData.ObservableOptions.IsPermanentlyVisible, adjustLineColor);

            _cameraHandler.OnCameraZoomChange += adjustLineColor;
            // Starts above the spawn interval, so the first product appears on the first spawning
            // frame unless the spawn rate is below 0.1 per second.
            _secondsSinceLastProductSpawned = 10;

            _condition = _unlockConditionsTemplateRepository.GetUnlockConditionByUnlockConditionType(_unlockConditionType);

            if(_condition != null)
            {
                _condition.OnConditionFulfilledChange += onConditionStatusChanged;
            }

            onConditionStatusChanged();
            
            InitArrows();
            addConsumerDataObserver();

            if(!_productionPathData.PathEnabled)
            {
                checkAnimateImages();
            }
            else
            {
                ToggleAnimateImages(true);
            }

            checkStatus();
        }

        protected virtual void OnDestroy()
        {
            // Start may never have run, for example when the object was destroyed while inactive.
            if(!_startCalled) return;

            _productionPathData.removeObserver(ProductionPathData.ObservableOptions.PathEnabled, checkStatus);
            // The TotalEfficiency observer may have been added in checkStatus while the path was
            // enabled earlier, so it is always removed.
            _productionPathData.removeObserver(ProductionPathData.ObservableOptions.TotalEfficiency, adjustLineColor);
            _productionPathData.removeObserver(ProductionPathData.ObservableOptions.IsPermanentlyVisible, adjustLineColor);

            // Kills each running tween before its objects are destroyed, so the tween's completion
            // callback does not recycle a product whose objects no longer exist.
            foreach(PathProductViewModel activeProduct in _activeProducts)
            {
                if(activeProduct.MovementTween != null) activeProduct.MovementTween.Kill(false);
                if(activeProduct.RawImage != null) Destroy(activeProduct.RawImage.gameObject);
                Destroy(activeProduct.GameObject);
            }

            foreach(PathProductViewModel inactiveProduct in _inactiveProducts)
            {
                if(inactiveProduct.RawImage != null) Destroy(inactiveProduct.RawImage.gameObject);
                Destroy(inactiveProduct.GameObject);
            }

            _cameraHandler.OnCameraZoomChange -= adjustLineColor;
            removeConsumerDataObserver();

            if(_condition != null)
            {
                _condition.OnConditionFulfilledChange -= onConditionStatusChanged;
            }
        }

        /// <summary>
        /// Spawning depends both on the path's enabled flag and on tapping of the end producer, so
        /// both are observed.
        /// </summary>
        private void addConsumerDataObserver()
        {
            _productionPathData.addObserver(ProductionPathData.ObservableOptions.PathEnabled, checkAnimateImages);
            _productionPathData.endProducer.addObserver(ProducerData.ObservableOptions.TapFactor, checkAnimateImages);
        }

        private void removeConsumerDataObserver()
        {
            _productionPathData.removeObserver(ProductionPathData.ObservableOptions.PathEnabled, checkAnimateImages);
            _productionPathData.endProducer.removeObserver(ProducerData.ObservableOptions.TapFactor, checkAnimateImages);
        }

        void onConditionStatusChanged()
        {
            // Shows the path when there is no unlock condition or when the condition is fulfilled.
            gameObject.SetActive(_condition == null || _condition.ConditionFulfilled);
            adjustLineColor();
        }

        void checkAnimateImages()
        {
            // Products move when the path is enabled, or when the start producer has output and
            // the end producer is being tapped.
            if (_productionPathData.PathEnabled || (_productionPathData.startProducer.OutputLevel > 0 && _productionPathData.endProducer.TapFactor > 0))
            {
                ToggleAnimateImages(true);
            }
            else
            {
                ToggleAnimateImages(false);
            }
        }

        void ToggleAnimateImages(bool isAnimatingRessources)
        {
            _animateProductImages = isAnimatingRessources;
        }

        void ToggleArrows(bool showArrows)
        {
            foreach (Image arrowImage in _arrowImages)
            {
                arrowImage.gameObject.SetActive(showArrows);
            }
        }

        /// <summary>
        /// Spaces the arrows evenly at roughly every 10 units, with at least two. Example: a length
        /// of 45 gives max(4 - 1, 2) = 3 arrows at 25%, 50% and 75% of the path. A length of 15
        /// gives 2 arrows at one third and two thirds. Each arrow faces the point 10% further along
        /// the path.
        /// </summary>
        public void InitArrows()
        {
            float minDistanceBetweenArrows = 10f;
            int minNumberOfArrows = 2;

            int numberOfArrows = System.Math.Max((int)(_length / minDistanceBetweenArrows) - 1, minNumberOfArrows);

            float deltaDistancePerArrow = _length / (numberOfArrows + 1);
            float deltaLengthPercentage = 0.1f;

            for (int i = 1; i <= numberOfArrows; i++)
            {
                GameObject arrowObject = GameObject.Instantiate(_arrowPrefab, transform);
                Image arrow = arrowObject.GetComponentInChildren<Image>();
                arrowObject.gameObject.name = "Arrow_" + i;

                float currentDistancePercentage = i * deltaDistancePerArrow / _length;

                arrowObject.transform.position = GetPathPositionByPercentage(currentDistancePercentage);
                arrowObject.transform.LookAt(GetPathPositionByPercentage(currentDistancePercentage + deltaLengthPercentage));

                _arrowImages.Add(arrow);
            }
        }

        /// <summary>
        /// LateUpdate runs after the frame's other updates, so icon positions are read after tweens
        /// have moved their objects.
        /// </summary>
        void LateUpdate()
        {
            //Deactivate if condition not fulfilled
            if ((_condition != null && !_condition.ConditionFulfilled) || _productionPathData == null) return;

            checkActiveRessourceImagePositions();

            if (_productionPathData.PathEnabled || _animateProductImages)
            {
                checkSpawnProducts();
            }
        }

        protected override void fetchPathData()
        {
            
            _productionPathData = _townData.ProductionChain.GetPath(PathProductPair);
        }

        /// <summary>
        /// Arrows show only while the path is disabled. The efficiency observer is added whenever
        /// this runs with the path enabled, and it is removed in OnDestroy.
        /// </summary>
        protected override void checkStatus()
        {
            adjustLineColor();
            ToggleArrows(!_productionPathData.PathEnabled);

            if (_productionPathData.PathEnabled)
            {
                _productionPathData.addObserver(ProductionPathData.ObservableOptions.TotalEfficiency, adjustLineColor);
            }
        }

        /// <summary>
        /// Spawns one product each time the elapsed time exceeds the interval 1 / rate. Example: a
        /// speed factor of 2 with a rate factor of 0.3 gives 0.6 per second, so one product about
        /// every 1.67 seconds. A rate of zero or less spawns nothing.
        /// </summary>
        void checkSpawnProducts()
        {
            if (!_animateProductImages) return;
            float currentSpawnrate = ProductSpeedFactor * _productSpawnRateFactor;
            if(currentSpawnrate > 0)
            {
                _secondsSinceLastProductSpawned += Time.deltaTime;
                if (_secondsSinceLastProductSpawned > (1 / currentSpawnrate))
                {
                    addProduct();
                    _secondsSinceLastProductSpawned = 0;
                }
            }

            
        }

        /// <summary>
        /// Reuses a pooled product when one exists, otherwise creates one on the canvas. The tween
        /// follows the waypoints, and on completion it returns the product to the pool.
        /// </summary>
        void addProduct()
        {
            if (_canvas == null)
            {
                return;
            }

            PathProductViewModel newProduct = null;
            if (_inactiveProducts.Count > 0)
            {
                newProduct = _inactiveProducts.Dequeue();
            }

            if (newProduct == null)
            {
                newProduct = new PathProductViewModel(_rawImagePrefab, _canvas.transform, Product.ProductIcon);
            }

            if (newProduct == null) return;

            _activeProducts.Add(newProduct);

            newProduct.Activate(_waypoints[0]);

            if(newProduct.GameObject == null) return;

            // The tween duration is fixed when it is created. checkProductSpeed later rescales its
            // time so that speed changes apply to products already moving.
            newProduct.MovementTween = newProduct.GameObject.transform.DOPath(_waypoints, CurrentProductTweenDuration, PathType.Linear, PathMode.Ignore).SetEase(Ease.InOutSine).OnComplete(() => recycleProduct(newProduct));

            adjustProductImageColor(newProduct);

           
            
        }

        void recycleProduct(PathProductViewModel product)
        {
            _activeProducts.Remove(product);
            _inactiveProducts.Enqueue(product);
            product.Deactivate();
        }

        /// <summary>
        /// Projects each product's world position to screen space so its UI image follows it. Depth
        /// is zeroed for the canvas. The whole pass stops at the first null product or when there
        /// is no main camera.
        /// </summary>
        void checkActiveRessourceImagePositions()
        {
            if (_inactiveProducts == null)
            {
                DevDebug.LogError("Products list is not initialized!");
                return;
            }
            
            foreach (PathProductViewModel product in _activeProducts)
            {
                if (product == null || Camera.main == null)
                {
                    return;
                }

                var tmpImagePos = Camera.main.WorldToScreenPoint(product.GameObject.transform.position);
                tmpImagePos.z = 0;
                product.RawImage.transform.position = tmpImagePos;

                adjustProductImageColor(product);
                checkProductSpeed(product);
                
            }
        }

        /// <summary>
        /// Rebuilds the line gradient. Every colour key takes the current path colour at its
        /// original time, and every alpha key keeps its time with its alpha scaled by getAlpha.
        /// Arrows get the same colour and alpha.
        /// </summary>
        protected void adjustLineColor()
        {
            if (_lineRenderer == null) return;

            GradientColorKey[] colorKeys = new GradientColorKey[_gradient.colorKeys.Length];
            GradientAlphaKey[] alphaKeys = new GradientAlphaKey[_gradient.alphaKeys.Length];
            Gradient newGradient = new Gradient();

            // A disabled path uses the fixed disabled colour. Otherwise efficiency is clamped to
            // 0..1 before the lookup.
            Color pathColor = (_productionPathData.PathEnabled ) ? _colorSelection.GetColor(Mathf.Clamp01(_productionPathData.TotalEfficiency) ) : _disabledColor;
            //color all keys accordingly
            for (int i = 0; i < _gradient.colorKeys.Length; i++)
            {
                GradientColorKey gradientColorKey = new GradientColorKey(pathColor, _gradient.colorKeys[i].time);
                colorKeys[i] = gradientColorKey;
            }

            float alpha = getAlpha();

            for (int i = 0; i < _gradient.alphaKeys.Length; i++)
            {
                GradientAlphaKey baseAlphaKey = _gradient.alphaKeys[i];

                GradientAlphaKey alphaKey = new GradientAlphaKey(baseAlphaKey.alpha * alpha, baseAlphaKey.time);

                alphaKeys[i] = alphaKey;
            }

            newGradient.colorKeys = colorKeys;
            newGradient.alphaKeys = alphaKeys;
            _lineRenderer.colorGradient = newGradient;

            foreach (Image arrowImage in _arrowImages)
            {
                arrowImage.color = new Color(pathColor.r, pathColor.g, pathColor.b, alpha);
            }
        }

        /// <summary>
        /// A permanently visible path is fully opaque. Otherwise alpha follows the camera zoom
        /// curve.
        /// </summary>
        protected float getAlpha()
        {
            if (_productionPathData.IsPermanentlyVisible)
            {
                return 1;
            }
            else return _zoomToAlpha.Evaluate(_cameraHandler.CurrentCameraZoom);
        }

        /// <summary>
        /// Combines the fade at the product's position along the path with the line alpha, keeping
        /// the image's RGB.
        /// </summary>
        void adjustProductImageColor(PathProductViewModel product)
        {
            float currentAlpha = _pathPositionToAlpha.Evaluate(product.TweenPercentage) * getAlpha();
            product.RawImage.color = new Color(product.RawImage.color.r, product.RawImage.color.g, product.RawImage.color.b, currentAlpha);
        }

        /// <summary>
        /// Rescales the tween's time instead of rebuilding it. Example: a tween created with 10
        /// seconds, when the current duration is 5 seconds, gets timeScale 2.
        /// </summary>
        void checkProductSpeed(PathProductViewModel product)
        {
            product.MovementTween.timeScale = product.MovementTween.Duration()/CurrentProductTweenDuration;
        }

        /// <summary>
        /// Shorter when the product moves faster and longer on longer paths. Example: a base of 10,
        /// a speed factor of 2, a length of 60 and a standard of 30 give 10 / 2 × 2 = 10 seconds.
        /// </summary>
        float CurrentProductTweenDuration
        {
            get {return _animationBaseDuration / ProductSpeedFactor * (_length / _pathStandardLength); }
        }

        /// <summary>
        /// With no efficiency and no tapping this is 1. Efficiency and the start producer's tap
        /// factor each add to it through their multipliers.
        /// </summary>
        float ProductSpeedFactor
        {
            get
            {
                return (1 + _productionPathData.TotalEfficiency * _productEfficiencyMultiplier + _productionPathData.startProducer.TapFactor * _productSpeedTapFactorMultiplier);
            }
        }
    }
}
