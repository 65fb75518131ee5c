namespace ElleLin
{
    /// <summary>
    /// A view that BlockableService blocks and unblocks by its blockable ID.
    /// </summary>
    public interface IBlockable
    {
        string GetBlockableID();

        void ToggleBlocked(bool isBlocked);
    }
}
