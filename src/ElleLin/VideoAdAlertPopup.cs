/*
 * Info popup that receives an apply callback by injection. TriggerOnApply first makes the popup's
 * canvas group non-interactive, so further input in the popup is ignored, and then runs the
 * callback.
 */
using System;
using UnityEngine;

namespace ElleLin
{
    public class VideoAdAlertPopup : InfoPopup
    {
        private VideoAdAlertPopup.ConstructionData _constructionData;
        [SerializeField] private CanvasGroup _group;

        [Zenject.Inject]
        private void Construct(VideoAdAlertPopup.ConstructionData constructionData)
        {
            _constructionData = constructionData;
        }

        public void TriggerOnApply()
        {
            _group.interactable = false;
            _constructionData.OnApply();
        }

        public class ConstructionData
        {
            public System.Action OnApply { get; private set; }

            public ConstructionData(System.Action onSuccessCallback)
            {
                OnApply = onSuccessCallback;
            }
        }
    }
}
