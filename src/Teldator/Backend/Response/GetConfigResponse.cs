/*
 * Reply to a get-config request; Config holds the config text and is null when the reply lacks it.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Teldator.Backend.Response
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class GetConfigResponse : Response
    {
        [SerializeField][JsonProperty] private string config = null;

        public string Config => config;
    }
}
