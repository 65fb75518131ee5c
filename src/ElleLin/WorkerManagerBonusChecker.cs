/*
 * Keeps the worker manager bonus of every town in the kingdom up to date. On Start it subscribes
 * to each town's manager data, checks all towns once and then tracks the single active bonus that
 * expires first. Update does nothing until that expiry passes, then rechecks that town and picks
 * the next. A check lets the service set the bonus state and recalculates every producer's output,
 * so the bonus factor reaches production. A changed expiry, as when a bonus is started, triggers
 * an immediate recheck of its town.
 */
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Every town has one manager for the worker producers.
    /// This manager gets hired once in the kingdom.
    /// After that, the player can activate a boost to worker producers for several hours.
    /// </summary>
	public class WorkerManagerBonusChecker : MonoBehaviour
	{
        private KingdomDataRepository _kingdomDataRepository;
        private WorkerManagerService _workerManagerService;
        private ProducerOutputCalculationService _producerOutputCalculationService;

        private TownData _nextDataToCheck;
        private List<TownData> _towns;

        [Inject]
        private void Construct(KingdomDataRepository kingdomDataRepository,
                                WorkerManagerService workerManagerService,
                                ProducerOutputCalculationService producerOutputCalculationService)
        {
            _kingdomDataRepository = kingdomDataRepository;
            _workerManagerService = workerManagerService;
            _producerOutputCalculationService = producerOutputCalculationService;
        }
		// Use this for initialization
		protected virtual void Start ()
        {
            _towns = _kingdomDataRepository.Data.GetTownDatas();
            foreach (var t in _towns)
            {
                t.WorkerManagerData.PropertyChanged += onWorkerManagerDataChanged;
            }

            checkAll();
            chooseNextDataToCheck();
        }

        protected virtual void OnDestroy()
        {
            foreach (var t in _towns)
            {
                t.WorkerManagerData.PropertyChanged -= onWorkerManagerDataChanged;
            }
        }

        // Update is called once per frame
        protected virtual void Update ()
        {
            // Cheap per-frame test: only the earliest expiring active bonus is compared against
            // the synced clock.
            if (_nextDataToCheck == null || _nextDataToCheck.WorkerManagerData.BonusExiresAt > TimeSyncService.Instance.Now)
            {
                return;
            }

            checkWorkerManagerData();

		}

        private void checkAll()
        {
            foreach(var t in _towns)
            {
                checkBonus(t);
            }
        }

        private void chooseNextDataToCheck()
        {
            if(_towns == null || _towns.Count == 0)
            {
                return;
            }

            // Cleared first so that when no bonus is active the field ends null and Update stays
            // idle.
            _nextDataToCheck = null;

            foreach(var t in _towns)
            {
                // Only active bonuses are taken, and among them the earliest expiry wins. Example:
                // towns expiring in 5, 30 and 20 minutes, with the first one inactive, select the
                // 20-minute town.
                if(_nextDataToCheck == null
                    || t.WorkerManagerData.BonusExiresAt < _nextDataToCheck.WorkerManagerData.BonusExiresAt)
                {
                    if(t.WorkerManagerData.BonusActive)
                    {
                        _nextDataToCheck = t;
                    }
                }
            }
        }

        private void checkWorkerManagerData()
        {
            if (_nextDataToCheck == null)
            {
                return;
            }

            // The checked town's bonus is now switched off, so the next choice skips it.
            checkBonus(_nextDataToCheck);
            chooseNextDataToCheck();
        }

        private void onWorkerManagerDataChanged(object obj, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != "BonusExiresAt")
            {
                return;
            }

            // ParentData leads from the changed manager data back to its town, so that town's
            // producers are recalculated as well.
            checkBonus(((WorkerManagerData)obj).ParentData);
            chooseNextDataToCheck();
        }

        private void checkBonus(TownData data)
        {
            _workerManagerService.CheckBonus(data.WorkerManagerData);

            foreach(var p in data.GetProducerDatas())
            {
                _producerOutputCalculationService.CalculateCurrencyOutput(p);
            }
        }
	}
}
