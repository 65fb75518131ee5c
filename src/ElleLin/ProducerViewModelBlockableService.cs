/*
 * Builds blocking IDs for selecting and deselecting producers and registers, removes or queries
 * them through BlockableService. Each ID is a fixed prefix followed by the integer value of the
 * producer type. For example, a type whose value is 2 gives "SelectProducer2" and
 * "DeselectProducer2". The int overloads build the same strings, so callers without a view model
 * reach the same IDs.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
  public class ProducerViewModelBlockableService
  {
    private const string producerSelectionBlockableIDPreamble = "SelectProducer";
    public string GetSelectionBlockableID(ProducerViewModel viewModel)
    {
      return producerSelectionBlockableIDPreamble + (int)viewModel.ProducerType;
    }
    public string GetSelectionBlockableID(int id)
    {
      return producerSelectionBlockableIDPreamble + id;
    }
 
    private const string producerDeselctionBlockableIDPreamble = "DeselectProducer";
    public string GetDeselectionBlockableID(ProducerViewModel viewModel)
    {
      return producerDeselctionBlockableIDPreamble + (int)viewModel.ProducerType;
    }
    public string GetDeselectionBlockableID(int id)
    {
      return producerDeselctionBlockableIDPreamble + id;
    }

    private BlockableService _blockableService;

    [Inject]
    private void Construct(BlockableService blockableService)
    {
      _blockableService = blockableService;
    }

    public void AddBlockableIDsForProducer(ProducerViewModel viewModel)
    {
      if (viewModel == null)
      {
        return;
      }

      // Registers both IDs, deriving a state only for those that have none yet.
      _blockableService.SetBlockable(GetSelectionBlockableID(viewModel));
      _blockableService.SetBlockable(GetDeselectionBlockableID(viewModel));
    }

    public void RemoveBlockableIDsForProducer(ProducerViewModel viewModel)
    {
      if (viewModel == null)
      {
        return;
      }

      // Forgets the stored states only; components using these IDs stay registered.
      _blockableService.RemoveBlockable(GetSelectionBlockableID(viewModel));
      _blockableService.RemoveBlockable(GetDeselectionBlockableID(viewModel));
    }

    public bool IsProducerViewModelSelectable(ProducerViewModel viewModel)
    {
      if (viewModel == null)
      {
        // A missing view model counts as selectable.
        return true;
      }

      // An unknown ID is registered with a derived state before its value is read.
      return _blockableService.IsBlockableIDBlocked(GetSelectionBlockableID(viewModel)) == false;
    }

    public bool IsProducerViewModelDeselectable(ProducerViewModel viewModel)
    {
      if (viewModel == null)
      {
        return true;
      }

      return _blockableService.IsBlockableIDBlocked(GetDeselectionBlockableID(viewModel)) == false;
    }
  }
}
