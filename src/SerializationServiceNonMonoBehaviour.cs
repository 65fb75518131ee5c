using Newtonsoft.Json;
using System.Diagnostics;

/// <summary>
/// SerializationService without the MonoBehaviour base, for plain services.
/// </summary>
public class SerializationServiceNonMonoBehaviour
{
    /// <summary>
    /// Replace makes collections and objects read from JSON replace the values set in constructors
    /// instead of adding to them.
    /// </summary>
    private static JsonSerializerSettings serializerSettings = new JsonSerializerSettings() { ObjectCreationHandling = ObjectCreationHandling.Replace };

    public string Serialize(object value)
    {
        Stopwatch sw = Stopwatch.StartNew();

        string result = JsonConvert.SerializeObject(value, serializerSettings);

        UnityEngine.Debug.Log(GetType() + " - Serialized in " + sw.ElapsedMilliseconds + "ms");

        return result;
    }
    public T Deserialize<T>(string json)
    {
        Stopwatch sw = Stopwatch.StartNew();

        T result = JsonConvert.DeserializeObject<T>(json, serializerSettings);

        UnityEngine.Debug.Log(GetType() + " - Deserialized in " + sw.ElapsedMilliseconds + "ms");

        return result;
    }
}
