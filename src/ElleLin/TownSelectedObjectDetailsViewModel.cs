/*
 * Base for panels that appear or hide depending on which object of the town is selected.
 * Subclasses decide through isTargetObjectSelected when their object counts as selected. Start and
 * every ObjectSelected change re-run that check, showing the DoozyUI element after a short delay
 * or hiding it at once. OnDestroy removes the selection subscription, so subclasses that override
 * Start or OnDestroy must call the base.
 */
using CalraNex;
using System.Collections;
using System.ComponentModel;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public abstract class TownSelectedObjectDetailsViewModel : MonoBehaviour
    {
        protected TownData _townData;
        private AsyncProcessor _processor;

        /// <summary>
        /// Set true by the show path and false by the hide path.
        /// </summary>
        protected bool _isDisplayed;

        [SerializeField] protected Canvas _canvas;
        [SerializeField] protected DoozyUI.UIElement _uIElement;
        [SerializeField] protected TextMeshProUGUI _displayNameText;

        [Inject]
        public void Construct(TownData townData, AsyncProcessor processor)
        {
            _townData = townData;
            _processor = processor;
        }

        protected virtual void Start()
        {
            initObserver();
            checkPanelShow();
        }

        private void initObserver()
        {
            _townData.ObjectSelectionData.PropertyChanged += onObjectSelectedChange;
        }

        protected virtual void OnDestroy()
        {
            removeObserver();
        }

        private void removeObserver()
        {
            _townData.ObjectSelectionData.PropertyChanged -= onObjectSelectedChange;
        }

        private void onObjectSelectedChange(object data, PropertyChangedEventArgs propertyName)
        {
            // Only a change of the selected object matters; other property changes on the
            // selection data leave the panel alone.
            if (propertyName.PropertyName != ObjectSelectionData.ObservableOptions.ObjectSelected)
            {
                return;
            }
            checkPanelShow();

        }

        protected void checkPanelShow()
        {
            if (isTargetObjectSelected())
            {
                // The coroutine runs on the injected AsyncProcessor rather than on this component,
                // so starting it does not depend on this GameObject being active. Hiding needs no
                // delay and happens at once.
                _processor.StartCoroutine(delayedActivate());
            }
            else
            {
                deactivatePanel();
            }
        }
        
        private IEnumerator delayedActivate()
        {
            // WaitForSeconds(0) still yields, so the show is deferred past the selection change.
            yield return new WaitForSeconds(0);
            activatePanel();
        }

        protected virtual void activatePanel()
        {
            startShowAnimation();
        }

        protected virtual void deactivatePanel()
        {
            startHideAnimation();
        }

        private void startHideAnimation(bool instantAction = false)
        {
            _isDisplayed = false;
            _uIElement.Hide(instantAction);
        }

        private void startShowAnimation(bool instantAction = false)
        {
            // An already visible panel is hidden instantly first, so its show animation plays
            // again for the new selection.
            if (_uIElement.isVisible)
            {
                startHideAnimation(true);
            }

            _isDisplayed = true;
            _uIElement.Show(instantAction);
        }

        protected T getSelectedObjectViewModel<T>()
        {
            // Returns the selection as T, or T's default when nothing is selected or the selection
            // is of another type; for example, null when T is a class.
            if(_townData.ObjectSelectionData.SelectedObject == null)
            {
                return default(T);
            }
            if (_townData.ObjectSelectionData.SelectedObject is T)
            {
                // The cast goes through object because T has no constraint that links it to the
                // selection's type.
                return (T)(object)_townData.ObjectSelectionData.SelectedObject;
            }

            return default(T);
        }

        protected abstract bool isTargetObjectSelected();
    }
}
