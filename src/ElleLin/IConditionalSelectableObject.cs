namespace ElleLin
{
    /// <summary>
    /// A selectable object that may refuse being selected, or refuse giving up its selection
    /// (for example while a tutorial blocks it).
    /// </summary>
    public interface IConditionalSelectableObject : ISelectableObject
    {
        bool IsSelectable();
        bool IsDeselectable();
    }
}
