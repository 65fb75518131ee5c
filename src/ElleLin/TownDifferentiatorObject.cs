using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Attach this monobehaviour on a gameobject you wanna be able to diffentiate between more towns.
    /// Enter those towns in list _townIDWithinObjectIsDisplayed that should display this gameobject.
    /// </summary>
    public class TownDifferentiatorObject : MonoBehaviour
    {
        TownData _townData;

        [SerializeField]
        bool _showInAllTowns;

        [SerializeField]
        GameObject _base;
        [SerializeField]
        List<string> _townIDWithinObjectIsDisplayed = new List<string>();

        [Inject]
        void Construct(TownData townData) {
            _townData = townData;

            // Visibility is decided once, at injection; a later change of the town's LocationID is
            // not picked up.
            checkDisplayObject();
        }

        void checkDisplayObject() {
            // _showInAllTowns overrides the list.
            var displayObject = _townIDWithinObjectIsDisplayed.Contains(_townData.LocationID) || _showInAllTowns;
            // Sets isStatic on every FS_ShadowSimple below _base to match visibility, before the
            // object is shown or hidden.
            checkShadows(_base.transform, displayObject);

            _base.SetActive(displayObject);
        }

        void checkShadows(Transform trans, bool display) {

            var manager = trans.GetComponent<FS_ShadowSimple>();
            if (manager != null)
                manager.isStatic = display;

            foreach (Transform child in trans)
                checkShadows(child, display);
        }
    }
}
