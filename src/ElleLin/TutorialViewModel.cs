using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// The root of a tutorial step's view; the popups and helpers under it read its data. Effects
    /// and first invocation are decided when the view is made, so later changes of the step do
    /// not change them.
    /// </summary>
    public class TutorialViewModel : MonoBehaviour
    {
        public class Factory : PlaceholderFactory<ConstructionData, TutorialViewModel> { }

        public class ConstructionData
        {
            public ConstructionData(TutorialData tutorialData)
            {
                TutorialData = tutorialData;
            }

            public TutorialData TutorialData { get; private set; }
        }

        /// <summary>
        /// Raised once, when the view starts to close.
        /// </summary>
        public event Action OnHideStart;

        private ConstructionData _constructionData;
        private bool _applyTutorialEffects;
        private bool _firstInvoke;
        private bool _closing;

        [Inject]
        public void Construct(ConstructionData constructionData)
        {
            _constructionData = constructionData;
            // A view of a step already solved shows it without granting or blocking anything again.
            _applyTutorialEffects = !constructionData.TutorialData.Solved;
            _firstInvoke = !constructionData.TutorialData.InvokedBefore;
        }

        public TutorialData TutorialData
        {
            get { return _constructionData.TutorialData; }
        }

        public bool ApplyTutorialEffects
        {
            get { return _applyTutorialEffects; }
        }

        public bool FirstInvoke
        {
            get { return _firstInvoke; }
        }

        /// <summary>
        /// Closes the view unless it is already closing.
        /// </summary>
        public void TryToClose()
        {
            if (_closing)
            {
                return;
            }

            _closing = true;

            if (OnHideStart != null)
            {
                OnHideStart.Invoke();
            }

            Destroy(gameObject);
        }
    }
}
