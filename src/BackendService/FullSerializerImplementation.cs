using FullSerializer;

namespace BackendService
{
    /// <summary>
    /// ISerializer built on FullSerializer. A value held in a field of a wider type, such as a
    /// save game in SaveGameRequest, is written with its "$type" and read back as that type.
    /// </summary>
    public class FullSerializerImplementation : ISerializer
    {
        private readonly fsSerializer _serializer = new fsSerializer();

        public T Deserialize<T>(string json)
        {
            fsData data = fsJsonParser.Parse(json);
            T result = default(T);
            _serializer.TryDeserialize(data, ref result).AssertSuccess();
            return result;
        }

        /// <summary>
        /// Compact JSON; a null value gives "null", which the save-game calls reject.
        /// </summary>
        public string SerializeObject(object value)
        {
            fsData data;
            _serializer.TrySerialize(value == null ? typeof(object) : value.GetType(), value, out data).AssertSuccess();
            return fsJsonPrinter.CompressedJson(data);
        }
    }
}
