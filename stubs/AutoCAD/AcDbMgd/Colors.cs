// Stand-in for AutoCAD's colors and transparency (AcDbMgd.dll), written for this project. The 255 index colors are the
// stand-in's own approximation of the AutoCAD Color Index: the first nine as AutoCAD names them, then 24 hues in 5
// shades, full and pale, then grays.
using System;
using System.Globalization;
using System.Linq;

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod
    {
        ByLayer = 0,
        ByBlock = 1,
        ByColor = 2,
        ByAci = 3
    }

    /// <summary>
    /// ByLayer, ByBlock, an index color (1-255) or a true color (which may be named from a color book). Its text
    /// form (the stand-in file's) is "ByLayer", "ByBlock", the index, "r,g,b" or "r,g,b|name|book".
    /// </summary>
    public sealed class Color : IFormattable, IEquatable<Color>
    {
        private static readonly byte[][] Palette = BuildPalette();

        private readonly short _index;
        private readonly byte _red;
        private readonly byte _green;
        private readonly byte _blue;

        private Color(ColorMethod method, short index, byte red, byte green, byte blue, string colorName, string bookName)
        {
            ColorMethod = method;
            _index = index;
            _red = red;
            _green = green;
            _blue = blue;
            ColorName = colorName ?? string.Empty;
            BookName = bookName ?? string.Empty;
        }

        internal static Color ByLayerColor => new Color(ColorMethod.ByLayer, 256, 0, 0, 0, null, null);

        internal static Color ByBlockColor => new Color(ColorMethod.ByBlock, 0, 0, 0, 0, null, null);

        public ColorMethod ColorMethod { get; }

        /// <summary>
        /// The index: 256 for ByLayer, 0 for ByBlock, the nearest index color for a true color.
        /// </summary>
        public short ColorIndex
        {
            get
            {
                switch (ColorMethod)
                {
                    case ColorMethod.ByLayer: return 256;
                    case ColorMethod.ByBlock: return 0;
                    case ColorMethod.ByAci: return _index;
                }
                return (short)Enumerable.Range(1, 255).OrderBy(i => Distance(Palette[i], _red, _green, _blue)).First();
            }
        }

        /// <summary>
        /// The red of a true color, or of the index color (white for ByLayer and ByBlock).
        /// </summary>
        public byte Red => Rgb[0];

        public byte Green => Rgb[1];

        public byte Blue => Rgb[2];

        /// <summary>
        /// The name in the color book, for a color made from names (else empty).
        /// </summary>
        public string ColorName { get; }

        public string BookName { get; }

        private byte[] Rgb
        {
            get
            {
                switch (ColorMethod)
                {
                    case ColorMethod.ByColor: return new[] { _red, _green, _blue };
                    case ColorMethod.ByAci: return Palette[_index];
                }
                return Palette[7];
            }
        }

        /// <summary>
        /// An index color; with ByAci, index 0 is ByBlock and 256 ByLayer.
        /// </summary>
        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex)
        {
            switch (colorMethod)
            {
                case ColorMethod.ByLayer: return ByLayerColor;
                case ColorMethod.ByBlock: return ByBlockColor;
                case ColorMethod.ByAci:
                    if (colorIndex == 0) { return ByBlockColor; }
                    if (colorIndex == 256) { return ByLayerColor; }
                    if (colorIndex > 0 && colorIndex < 256) { return new Color(ColorMethod.ByAci, colorIndex, 0, 0, 0, null, null); }
                    break;
            }
            throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Not a color index: " + colorIndex);
        }

        public static Color FromRgb(byte red, byte green, byte blue) => new Color(ColorMethod.ByColor, 0, red, green, blue, null, null);

        /// <summary>
        /// A color named from a color book; the stand-in has no color books, so the color keeps its names and has no
        /// RGB of its own (black).
        /// </summary>
        public static Color FromNames(string colorName, string bookName)
        {
            if (string.IsNullOrWhiteSpace(colorName)) { throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "A color name is needed."); }
            return new Color(ColorMethod.ByColor, 0, 0, 0, 0, colorName, bookName);
        }

        public static Color Parse(string text)
        {
            if (string.Equals(text, "ByLayer", StringComparison.OrdinalIgnoreCase)) { return ByLayerColor; }
            if (string.Equals(text, "ByBlock", StringComparison.OrdinalIgnoreCase)) { return ByBlockColor; }
            var parts = text.Split(new[] { '|' }, 3);
            var rgb = parts[0].Split(',');
            if (rgb.Length == 1) { return FromColorIndex(ColorMethod.ByAci, short.Parse(rgb[0], CultureInfo.InvariantCulture)); }
            var color = rgb.Select(c => byte.Parse(c.Trim(), CultureInfo.InvariantCulture)).ToArray();
            return new Color(ColorMethod.ByColor, 0, color[0], color[1], color[2], parts.Length > 1 ? parts[1] : null, parts.Length > 2 ? parts[2] : null);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            switch (ColorMethod)
            {
                case ColorMethod.ByLayer: return "ByLayer";
                case ColorMethod.ByBlock: return "ByBlock";
                case ColorMethod.ByAci: return _index.ToString(CultureInfo.InvariantCulture);
            }
            var rgb = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", _red, _green, _blue);
            return ColorName.Length == 0 ? rgb : rgb + "|" + ColorName + "|" + BookName;
        }

        public override string ToString() => ToString(null, null);

        public bool Equals(Color other) => other != null && ToString() == other.ToString();

        public override bool Equals(object obj) => Equals(obj as Color);

        public override int GetHashCode() => ToString().GetHashCode();

        private static int Distance(byte[] rgb, byte red, byte green, byte blue) =>
            (rgb[0] - red) * (rgb[0] - red) + (rgb[1] - green) * (rgb[1] - green) + (rgb[2] - blue) * (rgb[2] - blue);

        private static byte[][] BuildPalette()
        {
            var palette = new byte[256][];
            palette[0] = new byte[] { 0, 0, 0 };
            var first = new[] { "255,0,0", "255,255,0", "0,255,0", "0,255,255", "0,0,255", "255,0,255", "255,255,255", "128,128,128", "192,192,192" };
            for (int i = 1; i <= 9; i++) { palette[i] = first[i - 1].Split(',').Select(byte.Parse).ToArray(); }
            double[] values = { 1.0, 1.0, 0.8, 0.8, 0.6, 0.6, 0.5, 0.5, 0.3, 0.3 };
            for (int i = 10; i <= 249; i++)
            {
                double hue = (i / 10 - 1) * 15.0, value = values[i % 10], saturation = i % 2 == 0 ? 1.0 : 0.5;
                palette[i] = FromHsv(hue, saturation, value);
            }
            for (int i = 250; i <= 255; i++)
            {
                byte gray = (byte)Math.Round(51 + (i - 250) * 40.8);
                palette[i] = new[] { gray, gray, gray };
            }
            return palette;
        }

        private static byte[] FromHsv(double hue, double saturation, double value)
        {
            double c = value * saturation, x = c * (1 - Math.Abs(hue / 60 % 2 - 1)), m = value - c;
            double[] rgb;
            if (hue < 60) { rgb = new[] { c, x, 0.0 }; }
            else if (hue < 120) { rgb = new[] { x, c, 0.0 }; }
            else if (hue < 180) { rgb = new[] { 0.0, c, x }; }
            else if (hue < 240) { rgb = new[] { 0.0, x, c }; }
            else if (hue < 300) { rgb = new[] { x, 0.0, c }; }
            else { rgb = new[] { c, 0.0, x }; }
            return rgb.Select(v => (byte)Math.Round((v + m) * 255)).ToArray();
        }
    }

    /// <summary>
    /// ByLayer, ByBlock or an alpha (255 opaque, 0 clear); its text form is "ByLayer", "ByBlock" or the alpha.
    /// </summary>
    public struct Transparency : IFormattable, IEquatable<Transparency>
    {
        // 0 ByLayer (the default value), 1 ByBlock, 2 by alpha.
        private readonly byte _method;
        private readonly byte _alpha;

        public Transparency(byte alpha)
        {
            _method = 2;
            _alpha = alpha;
        }

        private Transparency(byte method, byte alpha)
        {
            _method = method;
            _alpha = alpha;
        }

        public byte Alpha => _alpha;

        public bool IsByAlpha => _method == 2;

        public bool IsByLayer => _method == 0;

        public bool IsByBlock => _method == 1;

        public static Transparency Parse(string text)
        {
            if (string.Equals(text, "ByLayer", StringComparison.OrdinalIgnoreCase)) { return new Transparency(0, 0); }
            if (string.Equals(text, "ByBlock", StringComparison.OrdinalIgnoreCase)) { return new Transparency(1, 0); }
            return new Transparency(byte.Parse(text, CultureInfo.InvariantCulture));
        }

        public string ToString(string format, IFormatProvider formatProvider) =>
            IsByLayer ? "ByLayer" : IsByBlock ? "ByBlock" : _alpha.ToString(CultureInfo.InvariantCulture);

        public override string ToString() => ToString(null, null);

        public bool Equals(Transparency other) => _method == other._method && _alpha == other._alpha;

        public override bool Equals(object obj) => obj is Transparency other && Equals(other);

        public override int GetHashCode() => (_method << 8) | _alpha;
    }
}
