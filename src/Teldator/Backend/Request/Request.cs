using System;
using Newtonsoft.Json;

namespace Teldator.Backend.Request
{
    /// <summary>
    /// Base of every request body sent by RequestHandler. It has no fields of its own; the fields
    /// of a subclass, private ones included, make up the JSON unless the subclass opts in with
    /// JsonProperty itself.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public class Request
    {
    }
}
