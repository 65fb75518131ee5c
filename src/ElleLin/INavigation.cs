namespace ElleLin
{
    /// <summary>
    /// Moves between views: Next opens a view on top, This replaces the current one, Back returns
    /// to the previous one and Clear closes all.
    /// </summary>
    public interface INavigation<T>
    {
        void Next(T view);

        void This(T view);

        void Back();

        void Clear();
    }
}
