namespace BackendService
{
    /// <summary>
    /// Turns request and response objects into JSON strings and back.
    /// </summary>
    public interface ISerializer
    {
        T Deserialize<T>(string json);

        string SerializeObject(object value);
    }
}
