using System;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.Modules.NewsModule
{
    /// <summary>
    /// One page of the news popup: shows a news item and runs the action News set for each of its
    /// buttons; a later Set...Action replaces the earlier one.
    /// </summary>
    public class UINewsItem : MonoBehaviour
    {
        [SerializeField] private Text header;
        [SerializeField] private Text body;
        [SerializeField] private Text urlText;
        [SerializeField] private Button nextButton;
        [SerializeField] private Button previousButton;
        [SerializeField] private Button urlButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private Toggle dontShowAgainToggle;

        private Action nextAction;
        private Action previousAction;
        private Action urlAction;
        private Action closeAction;

        /// <summary>
        /// The state of the "don't show again today" box.
        /// </summary>
        public bool ShouldNotShowAgain
        {
            get { return dontShowAgainToggle.isOn; }
        }

        private void Awake()
        {
            nextButton.onClick.AddListener(() => invoke(nextAction));
            previousButton.onClick.AddListener(() => invoke(previousAction));
            urlButton.onClick.AddListener(() => invoke(urlAction));
            closeButton.onClick.AddListener(() => invoke(closeAction));
        }

        /// <summary>
        /// The link button shows only when the item has a link.
        /// </summary>
        public void SetNewsItem(NewsItem item)
        {
            header.text = item.Header;
            body.text = item.Body;
            urlText.text = item.UrlText;
            urlButton.gameObject.SetActive(!string.IsNullOrEmpty(item.Url));
        }

        public void SetNextAction(Action action)
        {
            nextAction = action;
        }

        public void SetPreviousAction(Action action)
        {
            previousAction = action;
        }

        public void SetUrlAction(Action action)
        {
            urlAction = action;
        }

        public void SetCloseAction(Action action)
        {
            closeAction = action;
        }

        private void invoke(Action action)
        {
            if (action != null)
                action();
        }
    }
}
