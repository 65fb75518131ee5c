/*
 * Base of the response types: success and error are read from JSON and exposed as IsSuccess and
 * ErrorMessage.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Teldator.Backend.Response
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class Response
    {
        [SerializeField] [JsonProperty] private bool success;
        [SerializeField] [JsonProperty] private string error;

        public bool IsSuccess => success;
        public string ErrorMessage => error;
    }
}
