/*
 * Lets the attached button open the LorbeTor popup. Each click instantiates the prefab from
 * Resources and places it last among its siblings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorbeTor
{
    public class ShowLorbeTor : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OpenLorbeTor);
        }

        private void OpenLorbeTor()
        {
            GameObject adPopup = Instantiate(Resources.Load<GameObject>("LorbeTors/LorbeTor"));
            adPopup.transform.SetAsLastSibling();
        }
    }
}
