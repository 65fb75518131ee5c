namespace ElleLin
{
    /// <summary>
    /// A list element with its position in the list; siblings are ordered by ascending Index.
    /// </summary>
    public interface IIndexedElement
    {
        int Index { get; }
    }
}
