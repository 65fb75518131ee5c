/*
 * Animates the tap button's gears from the selected producer's tap factor and counts taps. On each
 * selection change it tweens rotation speed and small-gear position back to zero. It then
 * subscribes to TapFactor on the new producer, if the selection is a ProducerViewModel. Tap factor
 * changes tween the small gears to the new factor and set rotation speed at once. Clicks fire the
 * button's Tap trigger and add one to a counter on the parent data.
 */
namespace ElleLin
{
    using TMPro;
    using Zenject;
    using UnityEngine.UI;
    using UnityUI = UnityEngine.UI;
    using UnityEngine;
    using DG.Tweening;
    using UnityEngine.EventSystems;

    public class TapButtonViewModel : MonoBehaviour
    {
        [Inject]
        public void Construct(TownData townData)
        {
            _townData             = townData;
        }

        private void Start()
        {
            _townData.ObjectSelectionData.PropertyChanged += onSelectionChanged;
            _tapButton.OnClick +=                           handleClick;
        }

        /// <summary>
        /// Both tweens are killed so their setters stop writing to the animator once this component
        /// is gone.
        /// </summary>
        public void OnDestroy()
        {
            _townData.ObjectSelectionData.PropertyChanged -= onSelectionChanged;
            removeDataObserver();
            if (_rotationTween != null)
            {
                _rotationTween.Kill();
            }
            if (_positionTween != null)
            {
                _positionTween.Kill();
            }
        }

        private void onSelectionChanged(object obj, System.ComponentModel.PropertyChangedEventArgs args)
        {
            checkSelection();
        }
        /// <summary>
        /// The old producer is unsubscribed before _selectedProducer is replaced, so removal hits
        /// the object the handler was added to. Unlike an exact type check, the is test also
        /// accepts subclasses of ProducerViewModel.
        /// </summary>
        private void checkSelection()
        {
            removeDataObserver();
            _targetRotationSpeed            = 0.0f;
            _targetNormalizedPosition       = 0.0f;
            // Like the position tween, this one kills the earlier rotation tween first, so only
            // one tween writes to RotationSpeed.
            initGearRotationSpeedTween();
            initSmallGearsPositionTween();
            if (_townData.ObjectSelectionData.SelectedObject == null || _townData.ObjectSelectionData.SelectedObject is ProducerViewModel == false)
            {
                _selectedProducer           = null;
            }
            else
            {
                _selectedProducer           = _townData.GetProducerDataOfLocation(((ProducerViewModel)_townData.ObjectSelectionData.SelectedObject).ProducerType);
            }
            addDataObserver();
        }
        /// <summary>
        /// No selection check is made, so clicks are counted even with no producer selected.
        /// </summary>
        private void handleClick()
        {
            _buttonAnimator.SetTrigger(_tapAnimatorParameter);
            _townData.DataParent.ParentData.TapButtonTapped++;
        }
        private void addDataObserver()
        {
            if (_selectedProducer == null)
            {
                return;
            }
            _selectedProducer.addObserver(ProducerData.ObservableOptions.TapFactor, onTapFactorChange);
        }
        private void removeDataObserver()
        {
            if (_selectedProducer == null)
            {
                return;
            }
            _selectedProducer.removeObserver(ProducerData.ObservableOptions.TapFactor, onTapFactorChange);
        }

        /// <summary>
        /// Subscribed only while _selectedProducer is non-null. Rotation is not tweened here: any
        /// running rotation tween is killed and the speed set directly, so TapFactor 0.5 times the
        /// default factor 2 gives 1.
        /// </summary>
        private void onTapFactorChange()
        {
            _targetNormalizedPosition       = _selectedProducer.TapFactor;
            initSmallGearsPositionTween();
            if (_rotationTween != null)
            {
                _rotationTween.Kill();
            }
            setGearRotation(_selectedProducer.TapFactor * _gearRotationFactor);
        }

        private void initGearRotationSpeedTween()
        {
            if (_rotationTween != null)
            {
                _rotationTween.Kill();
            }
            // The getter reads the animator, so the tween starts from whatever speed is shown now.
            _rotationTween = DOTween.To(()=>_buttonAnimator.GetFloat("RotationSpeed"),
                                        setGearRotation,
                                        _targetRotationSpeed,
                                        _tweenDuration);
        }
        private void initSmallGearsPositionTween()
        {
            if (_positionTween != null)
            {
                _positionTween.Kill();
            }
            // setSmallGearsPosition keeps _currentNormalizedPosition updated, so each new tween
            // starts where the last one stopped.
            _positionTween = DOTween.To(()=>_currentNormalizedPosition,
                                        setSmallGearsPosition,
                                        _targetNormalizedPosition,
                                        _tweenDuration);
        }
        private void setGearRotation(float value)
        {
            _buttonAnimator.SetFloat("RotationSpeed", value);
        }

        /// <summary>
        /// Jumps the SmallGearsPosition state on animator layer 1 to this normalized time, so the
        /// tweened value picks a pose along that clip.
        /// </summary>
        private void setSmallGearsPosition(float value)
        {
            _currentNormalizedPosition = value;
            _buttonAnimator.Play("SmallGearsPosition", 1, _currentNormalizedPosition);
        }

        [SerializeField]
        private Animator            _buttonAnimator;
        [SerializeField]
        private AnimatedButton      _tapButton;
        private TownData            _townData;
        private ProducerData        _selectedProducer;
        private float               _normalizedSmallGearPosition;
        private float               _targetNormalizedPosition;
        private float               _currentNormalizedPosition;
        private float               _targetRotationSpeed;
        private Tween               _rotationTween;
        private Tween               _positionTween;
    
        private string              _tapAnimatorParameter = "Tap";

        [SerializeField]
        private float               _gearRotationFactor = 2f;
        [SerializeField]
        private float               _tweenDuration      = .25f;
    }
}
