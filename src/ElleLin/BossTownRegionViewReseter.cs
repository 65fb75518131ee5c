/*
 * Region-map version of the boss town reseter. At injection it looks up its town through the
 * region named in the inspector and the serialized town ID. When the base requests a reset, it
 * plays the world reset effect, waits _resetDelay seconds, then runs the reset action. If the
 * component is destroyed during the wait, it runs the pending action at once, so the reset still
 * happens.
 */
using System;
using System.Collections;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class BossTownRegionViewReseter : BossTownReseter
    {

        [SerializeField]
        private string _townID;
        [SerializeField]
        private BossTownWorldResetEffect _resetEffect;
        [SerializeField]
        private RegionName _regionName;
        [SerializeField]
        private float _resetDelay = 1f;

        private RegionData _region;
        private Coroutine _routine;
        private Action _resetAction;

        [Inject]
        private void Construct(KingdomDataRepository kingdomDataRepository)
        {
            // The region is resolved during injection, which comes before Start, so it is ready
            // when the base init calls GetTownData.
            _region = kingdomDataRepository.Data.GetRegionDataOfType(_regionName);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // _routine is non-null only between startReset and the end of the coroutine, which is
            // the window in which a reset is still pending.
            if( _routine != null){
                _resetAction();
            }
            StopAllCoroutines();
        }

        protected override TownData GetTownData()
        {
            return _region.GetTownDataOfLocation(_townID);
        }

        protected override void startReset(Action resetAction)
        {
            _resetAction = resetAction;
            _routine = StartCoroutine(reset());
        }

        private IEnumerator reset()
        {

            _resetEffect.Play();
            yield return new WaitForSeconds(_resetDelay);
            _resetAction();     
            // Both fields are cleared once the action has run, so a later OnDestroy does not run
            // it a second time.
            _routine = null;
            _resetAction = null;
        }

    }
}
