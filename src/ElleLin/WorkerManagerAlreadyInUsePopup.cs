/*
 * Popup shown when the worker manager bonus is still running. Its Zenject factory creates it with
 * that manager's data, which it exposes for the countdown text, and going back plays the out
 * animation.
 */
using System;
using Zenject;

namespace ElleLin
{
    public class WorkerManagerAlreadyInUsePopup : DoozyUIPopupViewModel
    {
        private WorkerManagerData _workerManagerData;

        [Inject]
        private void Construct(WorkerManagerData workerManagerData)
        {
            WorkerManagerData = workerManagerData;
        }

        public WorkerManagerData WorkerManagerData { get; private set; }
        public override string GetIdentifier()
        {
            throw new NotImplementedException();
        }
        protected override Action getBackAction()
        {
            return StartOutAnimation;
        }
        public class Factory : PlaceholderFactory<WorkerManagerData, WorkerManagerAlreadyInUsePopup>
        {
        }
    }
}
