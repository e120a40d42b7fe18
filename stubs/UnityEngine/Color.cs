// Stand-in for UnityEngine.Color, Color32 and ColorUtility: float and byte RGBA colours and
// HTML colour strings.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Colours behave as in Unity, except that == compares the four channels exactly, where Unity
    /// calls two colours equal once their difference falls below a tiny threshold.
    /// </summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);

        public static Color red => new Color(1f, 0f, 0f, 1f);

        public static Color green => new Color(0f, 1f, 0f, 1f);

        public static Color cyan => new Color(0f, 1f, 1f, 1f);

        public static Color magenta => new Color(1f, 0f, 1f, 1f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = t < 0f ? 0f : t > 1f ? 1f : t;
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));

        private static byte ToByte(float channel)
        {
            float clamped = channel < 0f ? 0f : channel > 1f ? 1f : channel;
            return (byte)Math.Round(clamped * 255f);
        }

        public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

        /// <summary>Exact comparison of the four channels.</summary>
        public static bool operator ==(Color lhs, Color rhs) => lhs.r == rhs.r && lhs.g == rhs.g && lhs.b == rhs.b && lhs.a == rhs.a;

        public static bool operator !=(Color lhs, Color rhs) => !(lhs == rhs);

        public bool Equals(Color other) => r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(r, g, b, a);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    [Serializable]
    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class ColorUtility
    {
        /// <summary>
        /// Reads "#RGB", "#RRGGBB", "#RRGGBBAA" (hex digits, either case) or one of the HTML colour names red, green,
        /// blue, white, black, yellow, cyan, magenta, gray/grey (any case). Anything else gives false and a default colour.
        /// </summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            if (string.IsNullOrEmpty(htmlString))
                return false;
            if (htmlString[0] != '#')
                return TryParseName(htmlString, out color);
            string hex = htmlString.Substring(1);
            // Only three, six or eight hex digits pass; Unity also reads four digits as #RGBA,
            // which returns false here.
            if (hex.Length == 3)
                hex = new string(new[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] });
            if (hex.Length != 6 && hex.Length != 8)
                return false;
            foreach (char c in hex)
            {
                if (!Uri.IsHexDigit(c))
                    return false;
            }
            byte red = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            byte green = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            byte blue = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            byte alpha = hex.Length == 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture) : (byte)255;
            color = new Color32(red, green, blue, alpha);
            return true;
        }

        private static bool TryParseName(string name, out Color color)
        {
            // Unity also accepts further names such as orange, purple, lime, silver and navy,
            // which return false here.
            switch (name.ToLowerInvariant())
            {
                case "red": color = new Color32(255, 0, 0, 255); return true;
                case "green": color = new Color32(0, 128, 0, 255); return true;
                case "blue": color = new Color32(0, 0, 255, 255); return true;
                case "white": color = new Color32(255, 255, 255, 255); return true;
                case "black": color = new Color32(0, 0, 0, 255); return true;
                case "yellow": color = new Color32(255, 255, 0, 255); return true;
                case "cyan": color = new Color32(0, 255, 255, 255); return true;
                case "magenta": color = new Color32(255, 0, 255, 255); return true;
                case "gray":
                case "grey": color = new Color32(128, 128, 128, 255); return true;
                default: color = default; return false;
            }
        }
    }
}
