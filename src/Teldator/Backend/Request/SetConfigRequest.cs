/*
 * Body of a set-config request. Under Json.NET's opt-in mode only version and data, the
 * JsonProperty fields, are written.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Teldator.Backend.Request
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class SetConfigRequest : Request
    {
        [SerializeField] [JsonProperty] private int version;
        [SerializeField] [JsonProperty] private string data;

        public SetConfigRequest(int version, string data) : base()
        {
            this.version = version;
            this.data = data;
        }
    }
}
