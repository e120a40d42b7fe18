// Stand-in for UnityEngine.Mathf, Random, Bounds, Rect, RectInt, LayerMask, AnimationCurve, Keyframe
// and JsonUtility: small maths helpers, a seedable random source, and JSON through System.Text.Json.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static readonly float Epsilon = float.Epsilon;

        /// <summary>True when the difference is below a millionth of the larger magnitude (or a few Epsilons).</summary>
        public static bool Approximately(float a, float b) => Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8f);

        public static float Abs(float f) => Math.Abs(f);

        public static float Asin(float f) => (float)Math.Asin(f);

        public static float Ceil(float f) => (float)Math.Ceiling(f);

        public static float Floor(float f) => (float)Math.Floor(f);

        /// <summary>Rounds to the nearest integer; halves go to the even neighbour.</summary>
        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        public static float Log10(float f) => (float)Math.Log10(f);

        public static float Min(float a, float b) => a < b ? a : b;

        public static float Max(float a, float b) => a > b ? a : b;

        /// <summary>Wraps t into [0, length].</summary>
        public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);

        public static float Sin(float f) => (float)Math.Sin(f);

        public static float Sqrt(float f) => (float)Math.Sqrt(f);
    }

    /// <summary>One shared pseudo-random source; InitState makes its sequence repeatable.</summary>
    public static class Random
    {
        private static System.Random source = new System.Random();

        public static void InitState(int seed) => source = new System.Random(seed);

        /// <summary>A number in [0, 1].</summary>
        public static float value => (float)source.NextDouble();

        /// <summary>A number between minInclusive and maxInclusive.</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>An integer in [minInclusive, maxExclusive); minInclusive when the range is empty.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
                return source.Next(minInclusive, maxExclusive);
            if (maxExclusive == minInclusive)
                return minInclusive;
            return minInclusive - source.Next(0, minInclusive - maxExclusive);
        }
    }

    /// <summary>An axis-aligned box. The default is centre zero, size zero, so encapsulating into it keeps the origin.</summary>
    [Serializable]
    public struct Bounds
    {
        private Vector3 boxCenter;
        private Vector3 boxExtents;

        public Bounds(Vector3 center, Vector3 size)
        {
            boxCenter = center;
            boxExtents = size * 0.5f;
        }

        public Vector3 center
        {
            get => boxCenter;
            set => boxCenter = value;
        }

        public Vector3 size
        {
            get => boxExtents * 2f;
            set => boxExtents = value * 0.5f;
        }

        public Vector3 extents
        {
            get => boxExtents;
            set => boxExtents = value;
        }

        public Vector3 min => boxCenter - boxExtents;

        public Vector3 max => boxCenter + boxExtents;

        public void Encapsulate(Vector3 point)
        {
            Vector3 low = min;
            Vector3 high = max;
            SetMinMax(
                new Vector3(Math.Min(low.x, point.x), Math.Min(low.y, point.y), Math.Min(low.z, point.z)),
                new Vector3(Math.Max(high.x, point.x), Math.Max(high.y, point.y), Math.Max(high.z, point.z)));
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        /// <summary>True when point lies inside or on the box.</summary>
        public bool Contains(Vector3 point)
        {
            Vector3 low = min;
            Vector3 high = max;
            return point.x >= low.x && point.x <= high.x
                && point.y >= low.y && point.y <= high.y
                && point.z >= low.z && point.z <= high.z;
        }

        private void SetMinMax(Vector3 low, Vector3 high)
        {
            boxExtents = (high - low) * 0.5f;
            boxCenter = low + boxExtents;
        }
    }

    [Serializable]
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }

        public float y { get; set; }

        public float width { get; set; }

        public float height { get; set; }
    }

    [Serializable]
    public struct RectInt
    {
    }

    /// <summary>A set of layers as a bit mask (bit n = layer n).</summary>
    [Serializable]
    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
    }

    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }

        public float value { get; set; }
    }

    /// <summary>A curve through keys, evaluated piecewise linearly and held flat outside its first and last key.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>The number of keys.</summary>
        public int length => m_Keys == null ? 0 : m_Keys.Length;

        public float Evaluate(float time)
        {
            int count = length;
            if (count == 0)
                return 0f;
            if (time <= m_Keys[0].time)
                return m_Keys[0].value;
            if (time >= m_Keys[count - 1].time)
                return m_Keys[count - 1].value;
            for (int i = 1; i < count; i++)
            {
                Keyframe next = m_Keys[i];
                if (time > next.time)
                    continue;
                Keyframe previous = m_Keys[i - 1];
                float span = next.time - previous.time;
                if (span <= 0f)
                    return next.value;
                return previous.value + (next.value - previous.value) * ((time - previous.time) / span);
            }
            return m_Keys[count - 1].value;
        }
    }

    /// <summary>JSON of public fields (and properties), names matched exactly, unknown members ignored.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = false,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
        };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }
}
