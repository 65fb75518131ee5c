namespace ElleLin
{
    /// <summary>
    /// Selects an object into a town's or region's ObjectSelectionData; null deselects. With
    /// checkSelectability, an IConditionalSelectableObject may refuse the selection, and the
    /// selected one may refuse giving it up. Every accepted selection calls OnSelection, also when
    /// the object is selected already.
    /// </summary>
    public class ObjectSelectionService
    {
        public void Select(ISelectableObject selectableObject, ObjectSelectionData data, bool checkSelectability = true)
        {
            if (checkSelectability && !canChangeSelection(selectableObject, data))
            {
                return;
            }

            data.SelectedObjectSelectableID = selectableObject != null ? selectableObject.GetSelectableID() : null;
            // Setting the object notifies the observers, which read FocusBuilding before
            // OnSelection reads PlaySelectionSound.
            data.SelectedObject = selectableObject;

            if (selectableObject != null)
            {
                selectableObject.OnSelection();
            }
        }

        public bool IsSelected(ISelectableObject selectableObject, ObjectSelectionData data)
        {
            return selectableObject != null && data.SelectedObject == selectableObject;
        }

        private bool canChangeSelection(ISelectableObject selectableObject, ObjectSelectionData data)
        {
            ISelectableObject current = data.SelectedObject;
            if (current != selectableObject)
            {
                IConditionalSelectableObject conditionalCurrent = current as IConditionalSelectableObject;
                if (conditionalCurrent != null && !conditionalCurrent.IsDeselectable())
                {
                    return false;
                }
            }

            IConditionalSelectableObject conditional = selectableObject as IConditionalSelectableObject;
            return conditional == null || conditional.IsSelectable();
        }
    }
}
