/*
 * The same Json.NET-backed ISerializer as a MonoBehaviour, so it can sit on a GameObject and be
 * found with GetComponent<ISerializer>().
 */
using Newtonsoft.Json;
using UnityEngine;

namespace BackendService
{
    public class NewtonSerializerGameObject : MonoBehaviour, ISerializer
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
