/*
 * Shows the backend user's current PIN, converted to a string, in a TextMeshPro label, refreshed
 * on each enable. Reset fills the label reference from the same GameObject.
 */
using ElleLin.Backend;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class UserPINText : MonoBehaviour
    {
        private BackendUser _backendUser;
        [SerializeField] private TextMeshProUGUI _text;

        [Inject]
        private void Construct(BackendUser backendUser)
        {
            _backendUser = backendUser;
        }
        
        protected virtual void OnEnable()
        {
            _text.text = _backendUser.CurrentPin.ToString();
        }

        protected virtual void Reset()
        {
            _text = GetComponent<TextMeshProUGUI>();
        }
    }
}
