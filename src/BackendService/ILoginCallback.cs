namespace BackendService
{
    /// <summary>
    /// Marks a listener that LoginManager keeps in its loginCallbacks list.
    /// </summary>
    public interface ILoginCallback
    {
    }
}
