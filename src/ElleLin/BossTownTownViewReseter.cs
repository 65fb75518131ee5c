/*
 * Town-view version of the boss town reseter, whose town is injected directly. When the base
 * requests a reset, it spawns the boss town's TownResetAnimation from its template through the
 * prefab factory. It then waits _resetDelay seconds and runs the reset action. If the component is
 * destroyed during the wait, it runs the pending action at once, so the reset still happens.
 */
using System;
using System.Collections;
using UnityEngine;
using Zenject;

namespace ElleLin
{

    public class BossTownTownViewReseter : BossTownReseter
    {

        [SerializeField]
        private float _resetDelay = 1f;

        private TownData _town;
        private PrefabFactory _prefabFactory;
        private BossTownTemplates _bossTownTempaltes;
        private Coroutine _routine;
        private Action _resetAction;

        [Inject]
        private void Construct(TownData town, PrefabFactory prefabFactory, BossTownTemplates bossTownTempaltes)
        {
            _town = town;
            _prefabFactory = prefabFactory;
            _bossTownTempaltes = bossTownTempaltes;
        }

         

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // _routine is non-null only while a reset is waiting, so the action runs here only if
            // the coroutine has not run it yet.
            if (_routine != null)
            {
                _resetAction();
            }
            StopAllCoroutines();
        }

        protected override TownData GetTownData()
        {
            return _town;
        }

        protected override void startReset(Action resetAction)
        {
            _resetAction = resetAction;
            _routine = StartCoroutine(reset());
        }

        private IEnumerator reset()
        {
            // _bossTownData was set by the base init before checkReset could call startReset, so
            // it is non-null here.
            var template = _bossTownTempaltes.GetTemplateOf(_bossTownData.BossTownType);
            _prefabFactory.Create<OneTimeUIAnimation>(template.TownResetAnimation);
            yield return new WaitForSeconds(_resetDelay);
            _resetAction();     
            // Clearing both fields keeps OnDestroy from running the finished action a second time.
            _routine = null;
            _resetAction = null;
        }
    }

}
