// Stands in for Android.Graphics.Color (Mono.Android): an ARGB colour value.
namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        int _argb;

        public Color(int argb) { _argb = argb; }
        public Color(uint argb) { _argb = unchecked((int)argb); }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { _argb = Argb(a, r, g, b); }
        public Color(byte r, byte g, byte b, byte a) { _argb = Argb(a, r, g, b); }

        public byte A { get => (byte)((_argb >> 24) & 0xFF); set => _argb = Argb(value, R, G, B); }
        public byte R { get => (byte)((_argb >> 16) & 0xFF); set => _argb = Argb(A, value, G, B); }
        public byte G { get => (byte)((_argb >> 8) & 0xFF); set => _argb = Argb(A, R, value, B); }
        public byte B { get => (byte)(_argb & 0xFF); set => _argb = Argb(A, R, G, value); }

        public int ToArgb() => _argb;

        public static Color Argb(int alpha, int red, int green, int blue) => new Color((alpha & 0xFF) << 24 | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF));
        public static Color Rgb(int red, int green, int blue) => Argb(255, red, green, blue);
        public static int GetAlphaComponent(int color) => (color >> 24) & 0xFF;
        public static int GetRedComponent(int color) => (color >> 16) & 0xFF;
        public static int GetGreenComponent(int color) => (color >> 8) & 0xFF;
        public static int GetBlueComponent(int color) => color & 0xFF;

        /// <summary>
        /// Only hexadecimal forms are read: six digits get full alpha, and a colour name such as
        /// red makes Convert throw a FormatException, where Android accepts it.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            var s = colorString.TrimStart('#');
            var v = Convert.ToUInt32(s, 16);
            if (s.Length == 6)
                v |= 0xFF000000;
            return new Color(v);
        }

        public static void ColorToHSV(Color color, float[] hsv) => RGBToHSV(color.R, color.G, color.B, hsv);

        public static void RGBToHSV(int red, int green, int blue, float[] hsv)
        {
            float r = red / 255f, g = green / 255f, b = blue / 255f;
            float max = System.Math.Max(r, System.Math.Max(g, b)), min = System.Math.Min(r, System.Math.Min(g, b)), d = max - min;
            float h = d == 0 ? 0 : max == r ? 60 * (((g - b) / d) % 6) : max == g ? 60 * ((b - r) / d + 2) : 60 * ((r - g) / d + 4);
            hsv[0] = h < 0 ? h + 360 : h;
            hsv[1] = max == 0 ? 0 : d / max;
            hsv[2] = max;
        }

        public static Color HSVToColor(float[] hsv) => HSVToColor(255, hsv);

        public static Color HSVToColor(int alpha, float[] hsv)
        {
            float h = hsv[0], s = hsv[1], v = hsv[2], c = v * s, x = c * (1 - System.Math.Abs((h / 60) % 2 - 1)), m = v - c;
            float r, g, b;
            if (h < 60) { r = c; g = x; b = 0; }
            else if (h < 120) { r = x; g = c; b = 0; }
            else if (h < 180) { r = 0; g = c; b = x; }
            else if (h < 240) { r = 0; g = x; b = c; }
            else if (h < 300) { r = x; g = 0; b = c; }
            else { r = c; g = 0; b = x; }
            return new Color((int)((r + m) * 255 + 0.5f), (int)((g + m) * 255 + 0.5f), (int)((b + m) * 255 + 0.5f), alpha);
        }

        public static implicit operator int(Color c) => c._argb;
        public static bool operator ==(Color a, Color b) => a._argb == b._argb;
        public static bool operator !=(Color a, Color b) => a._argb != b._argb;
        public bool Equals(Color other) => _argb == other._argb;
        public override bool Equals(object obj) => obj is Color c && c._argb == _argb;
        public override int GetHashCode() => _argb;
        public override string ToString() => $"Color [A={A}, R={R}, G={G}, B={B}]";

        public static Color Transparent => new Color(0);
        public static Color Black => new Color(0xFF000000);
        public static Color White => new Color(0xFFFFFFFF);
        public static Color Red => new Color(0xFFFF0000);
        public static Color Green => new Color(0xFF008000);
        public static Color Blue => new Color(0xFF0000FF);
        public static Color Yellow => new Color(0xFFFFFF00);
        public static Color Orange => new Color(0xFFFFA500);
        public static Color Gray => new Color(0xFF808080);
        public static Color LightGray => new Color(0xFFD3D3D3);
        public static Color DarkGray => new Color(0xFFA9A9A9);
    }
}
