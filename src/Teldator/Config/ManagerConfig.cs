/*
 * Holds one Expression, built from a default string and replaceable from JSON, and hands the same
 * instance to every caller.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class ManagerConfig
    {
        [JsonProperty]
        [SerializeField]
        private Expression managerUseCosts = new Expression("x*50 - 150");

        public Expression ManagerUseCosts
        {
            get
            {
                return managerUseCosts;
            }
        }

    }
}
