/*
 * Implements ISerializer as a plain object by passing straight through to Json.NET's JsonConvert
 * with default settings.
 */
using Newtonsoft.Json;

namespace BackendService
{
    public class NewtonSerializer : ISerializer
    {
        public T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
