// Engine stand-in (UnityEngine): AnimationCurve (Hermite between keys), Keyframe, Gradient and its keys.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.Fields)]
    public struct Keyframe
    {
        [JsonProperty("time")] [SerializeField] private float m_Time;
        [JsonProperty("value")] [SerializeField] private float m_Value;
        [JsonProperty("inTangent")] [SerializeField] private float m_InTangent;
        [JsonProperty("outTangent")] [SerializeField] private float m_OutTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        /// <summary>
        /// Only time is public in this stub; value and the tangents are internal and read-only
        /// here, while Unity exposes them as public read-write properties.
        /// </summary>
        internal float Value { get { return m_Value; } }
        internal float InTangent { get { return m_InTangent; } }
        internal float OutTangent { get { return m_OutTangent; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        [JsonProperty("keys")] [SerializeField] private Keyframe[] m_Curve;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Curve = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            Sort();
        }

        public AnimationCurve()
        {
            m_Curve = new Keyframe[0];
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])(m_Curve ?? new Keyframe[0]).Clone(); }
            set
            {
                m_Curve = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Sort();
            }
        }

        private void Sort()
        {
            Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>
        /// Times before the first key or after the last always clamp to the end values here, while
        /// Unity applies the curve's preWrapMode and postWrapMode.
        /// </summary>
        public float Evaluate(float time)
        {
            Keyframe[] k = m_Curve;
            if (k == null || k.Length == 0)
            {
                return 0f;
            }
            if (k.Length == 1 || time <= k[0].time)
            {
                return k[0].Value;
            }
            if (time >= k[k.Length - 1].time)
            {
                return k[k.Length - 1].Value;
            }
            int i = 0;
            while (i < k.Length - 2 && time > k[i + 1].time)
            {
                i++;
            }
            Keyframe a = k[i];
            Keyframe b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f)
            {
                return b.Value;
            }
            if (float.IsInfinity(a.OutTangent) || float.IsInfinity(b.InTangent))
            {
                return a.Value;
            }
            float t = (time - a.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * a.Value + h10 * dt * a.OutTangent + h01 * b.Value + h11 * dt * b.InTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        [JsonProperty("colorKeys")] [SerializeField] private GradientColorKey[] m_ColorKeys =
        {
            new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f)
        };

        [JsonProperty("alphaKeys")] [SerializeField] private GradientAlphaKey[] m_AlphaKeys =
        {
            new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f)
        };

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set { m_ColorKeys = Sorted(value); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set { m_AlphaKeys = Sorted(value); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        private static GradientColorKey[] Sorted(GradientColorKey[] keys)
        {
            var k = keys == null ? new GradientColorKey[0] : (GradientColorKey[])keys.Clone();
            Array.Sort(k, (a, b) => a.time.CompareTo(b.time));
            return k;
        }

        private static GradientAlphaKey[] Sorted(GradientAlphaKey[] keys)
        {
            var k = keys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])keys.Clone();
            Array.Sort(k, (a, b) => a.time.CompareTo(b.time));
            return k;
        }

        /// <summary>
        /// Keys are always blended linearly here, while Unity's Gradient also has a mode that holds
        /// each key's colour without blending.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (m_ColorKeys.Length > 0)
            {
                c = Pick(m_ColorKeys.Length, i => m_ColorKeys[i].time, time, (i, j, t) => Color.LerpUnclamped(m_ColorKeys[i].color, m_ColorKeys[j].color, t));
            }
            float a = 1f;
            if (m_AlphaKeys.Length > 0)
            {
                a = Pick(m_AlphaKeys.Length, i => m_AlphaKeys[i].time, time, (i, j, t) => Mathf.LerpUnclamped(m_AlphaKeys[i].alpha, m_AlphaKeys[j].alpha, t));
            }
            c.a = a;
            return c;
        }

        private T Pick<T>(int count, Func<int, float> timeOf, float time, Func<int, int, float, T> blend)
        {
            if (time <= timeOf(0))
            {
                return blend(0, 0, 0f);
            }
            for (int i = 0; i < count - 1; i++)
            {
                float t0 = timeOf(i);
                float t1 = timeOf(i + 1);
                if (time <= t1)
                {
                    return blend(i, i + 1, t1 > t0 ? (time - t0) / (t1 - t0) : 1f);
                }
            }
            return blend(count - 1, count - 1, 0f);
        }
    }
}
