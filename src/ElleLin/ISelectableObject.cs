namespace ElleLin
{
    /// <summary>
    /// An object in a scene that ObjectSelectionService can select; the ID is stored in
    /// ObjectSelectionData so a selection survives reloading the scene.
    /// </summary>
    public interface ISelectableObject
    {
        string GetSelectableID();
        void OnSelection();
    }
}
