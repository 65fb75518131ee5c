/*
 * Once the UIElement's in-animations finish, deactivates and reactivates its canvas GameObject.
 * This makes the canvas and its children go through OnDisable and OnEnable again.
 */
using UnityEngine;
using DoozyUI;

namespace ElleLin
{
    public class DoozyUIElementLayoutFixer : MonoBehaviour
    {
        [SerializeField]
        private UIElement _uiElement;

        private void Awake() 
        => initObservers();
        
        protected void initObservers()
        => _uiElement.OnInAnimationsFinish.AddListener(doLayoutFix);
        

        /// <summary>
        /// Virtual, so subclasses can replace the refresh step.
        /// </summary>
        protected virtual void doLayoutFix()
        {
            _uiElement.Canvas.gameObject.SetActive(false);
            _uiElement.Canvas.gameObject.SetActive(true);      
        } 
    }
}
