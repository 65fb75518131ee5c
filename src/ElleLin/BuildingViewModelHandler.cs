/*
 * Keeps a registry of producer view models, each keyed by its producer type, plus a settable town
 * hall view model. Lookups by int or by ProducerType read that registry and return null when
 * nothing is stored for the key. Initialize and Dispose only call the empty virtual hooks
 * initObserver and removeObserver, which subclasses can override to attach and detach observers.
 */
using System.Collections.Generic;
using Zenject;

namespace ElleLin
{
    public class BuildingViewModelHandler : System.IDisposable, IInitializable
    {
        private TownHallViewModel _townHallViewModel;
        private List<ProducerViewModel> _producerViewModels = new List<ProducerViewModel>();
        private Dictionary<ProducerType, ProducerViewModel> _producerTypeToViewModel = new Dictionary<ProducerType, ProducerViewModel>();

        public TownHallViewModel TownHallViewModel
        {
            get { return _townHallViewModel; }
            set { _townHallViewModel = value; }
        }

        public void Construct()
        {
        }

        public virtual void Initialize()
        {
            initObserver();
        }

        protected virtual void initObserver()
        {

        }

        protected virtual void removeObserver()
        {

        }

        public virtual void Dispose()
        {
            removeObserver();
        }

        public ProducerViewModel GetViewModelForLocationID(int locationID)
        {
            // The int is cast to ProducerType with no range check, so a value matching no
            // registered producer type simply returns null.
            return GetViewModelForLocationID((ProducerType)locationID);
        }

        public ProducerViewModel GetViewModelForLocationID(ProducerType locationID)
        {
            ProducerViewModel viewModel;
            _producerTypeToViewModel.TryGetValue(locationID, out viewModel);
            return viewModel;
        }

        public void AddProducerViewModel(ProducerViewModel viewModel)
        {
            // Only the list is checked for the instance, so adding a different view model whose
            // ProducerType is already registered reaches Dictionary.Add, which throws
            // ArgumentException.
            if (!_producerViewModels.Contains(viewModel))
            {
                _producerViewModels.Add(viewModel);
                _producerTypeToViewModel.Add(viewModel.ProducerType, viewModel);
            }
        }

        public void RemoveProducerViewModel(ProducerViewModel viewModel)
        {
            // Both removals are no-ops when the view model or its type is absent.
            _producerViewModels.Remove(viewModel);
            _producerTypeToViewModel.Remove(viewModel.ProducerType);
        }
    }
}
