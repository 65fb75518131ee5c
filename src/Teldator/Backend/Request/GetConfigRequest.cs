/*
 * Body of a get-config request. Under Json.NET's opt-in mode only the JsonProperty fields, userId
 * and force, are written; force defaults to false.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Teldator.Backend.Request
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class GetConfigRequest : Request
    {
        [SerializeField][JsonProperty] private string userId;
        [SerializeField][JsonProperty] private bool force;

        public GetConfigRequest(string userId, bool force = false) : base()
        {
            this.userId = userId;
            this.force = force;
        }
    }
}
