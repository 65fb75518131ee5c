/*
 * Activates a GameObject exactly while the chosen boss town's NextSettingUnlocked is true. It sets
 * the state at Start and again on each change of that property.
 */
using System.ComponentModel;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class ShowOnNextRegionUnlocked : MonoBehaviour
    {
        private BossTownDataRepository _bossTownDataRepository;

        [SerializeField]
        private BossTownType _bossTownType;

        [SerializeField]
        private GameObject _objectToControl;

        private BossTownData _bossTownData;
        
        [Inject]
        private void Construct(BossTownDataRepository bossTownDataRepository)
        {
            _bossTownDataRepository = bossTownDataRepository;
        }

        protected virtual void Start()
        {
            // The data is looked up in Start, after injection, from the serialized boss-town type;
            // OnDestroy detaches from this same instance.
            _bossTownData = _bossTownDataRepository.Data.GetBossTownData(_bossTownType);
            _bossTownData.PropertyChanged += onBossTownDataChange;

            checkObjectShow();
        }

        protected virtual void OnDestroy()
        {
            _bossTownData.PropertyChanged -= onBossTownDataChange;
        }

        private void onBossTownDataChange(object obj, PropertyChangedEventArgs args)
        {
            // Other property changes leave the object as it is.
            if (args.PropertyName != BossTownData.ObservableOptions.NextSettingUnlocked)
            {
                return;
            }

            checkObjectShow();
        }

        private void checkObjectShow()
        {
            _objectToControl.SetActive(_bossTownData.NextSettingUnlocked);
        }
    }
}
