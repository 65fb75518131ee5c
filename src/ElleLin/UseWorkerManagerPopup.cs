/*
 * Popup for using the worker manager, created by its Zenject factory from a ConstructionData. That
 * data adds the town's WorkerManagerData to the base use data and submit action. The injected data
 * is handed back to the base class through getConstructionData, and the back action plays the out
 * animation.
 */
using System;
using Zenject;

namespace ElleLin
{
    public class UseWorkerManagerPopup : UseManagerPopup
    {
        private ConstructionData _constructionData;

        public WorkerManagerData WorkerManagerData => _constructionData.WorkerManagerData;

        [Inject]
        private void Construct(ConstructionData data)
        {
            _constructionData = data;
        }

        protected override Action getBackAction()
        {
            return StartOutAnimation;
        }

        public override string GetIdentifier()
        {
            throw new NotImplementedException();
        }

        protected override UseManagerPopup.ConstructionData getConstructionData()
        {
            return _constructionData;
        }

        public class Factory : PlaceholderFactory<ConstructionData, UseWorkerManagerPopup>
        {
        }

        /// <summary>
        /// Extends the base construction data so the factory can carry the WorkerManagerData along
        /// with the use data and submit action.
        /// </summary>
        public class ConstructionData : UseManagerPopup.ConstructionData
        {
            public ConstructionData(ManagerUseData useData, Action submitAction, WorkerManagerData workerManagerData) : base(useData, submitAction)
            {
                WorkerManagerData = workerManagerData;
            }

            public WorkerManagerData WorkerManagerData { get; private set; }
        }
    }
}
