/*
 * Holds the tuning values for tapping: floats for a base increase, a base and a maximum reduction,
 * a cooldown reduction and a delay after the cooldown starts, plus four Expression objects built
 * from default strings. Json.NET loads each private field from opted-in JSON and keeps the default
 * wherever a key is missing. The properties are read-only, and the Expression getters return
 * shared instances.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class TapConfig
    {
        [JsonProperty]
        [SerializeField]
        private float baseIncrease = 0.2f;

        /// <summary>
        /// The defaults put maxReduction at 0.003, twice the 0.0015 base reduction.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private float baseReduction = 0.0015f;

        [JsonProperty]
        [SerializeField]
        private float maxReduction = 0.003f;

        [JsonProperty]
        [SerializeField]
        private float cooldownReduction = 6f;

        [JsonProperty]
        [SerializeField]
        private float secondsAfterCooldownStart = .25f;

        /// <summary>
        /// Each Expression is created once here from its default string, so every caller of the
        /// matching property shares that one instance unless deserialization sets another.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private Expression maxOutputLevelAddition = new Expression("3 * x");

        [JsonProperty]
        [SerializeField]
        private Expression maxWorkerLevelAddition = new Expression("12 * x");

        [JsonProperty]
        [SerializeField]
        private Expression increaseCurve = new Expression("(x-1)^2");

        [JsonProperty]
        [SerializeField]
        private Expression decreaseCurve = new Expression("x^2");

        public float BaseIncrease
        {
            get
            {
                return baseIncrease;
            }
        }

        public float BaseReduction
        {
            get
            {
                return baseReduction;
            }
        }

        public float MaxReduction
        {
            get
            {
                return maxReduction;
            }
        }

        public float CooldownReduction
        {
            get
            {
                return cooldownReduction;
            }
        }

        public float SecondsAfterCooldownStart
        {
            get
            {
                return secondsAfterCooldownStart;
            }
        }

        public Expression MaxOutputLevelAddition
        {
            get
            {
                return maxOutputLevelAddition;
            }
        }

        public Expression MaxWorkerLevelAddition
        {
            get
            {
                return maxWorkerLevelAddition;
            }
        }

        public Expression IncreaseCurve
        {
            get
            {
                return increaseCurve;
            }
        }

        public Expression DecreaseCurve
        {
            get
            {
                return decreaseCurve;
            }
        }
    }
}
