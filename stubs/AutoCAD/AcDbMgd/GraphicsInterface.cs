// Stand-in for AutoCAD's graphics interface types and unique strings (AcDbMgd.dll), written for this project: they
// only carry what the add-ins ask for; the stand-in renders nothing.
using System;
using System.Collections.Concurrent;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public enum VisualStyleType
    {
        Wireframe2D = 0,
        Hidden = 1,
        Basic = 2,
        ColorChange = 3,
        Conceptual = 4,
        Flat = 5,
        Gouraud = 6,
        Realistic = 7
    }

    /// <summary>
    /// A visual style of a view, by its type.
    /// </summary>
    public class VisualStyle
    {
        public VisualStyle(VisualStyleType type)
        {
            Type = type;
        }

        public VisualStyleType Type { get; set; }
    }
}

namespace Autodesk.AutoCAD
{
    /// <summary>
    /// A string kept once: the same text gives the same instance.
    /// </summary>
    public sealed class UniqueString
    {
        private static readonly ConcurrentDictionary<string, UniqueString> Interned = new ConcurrentDictionary<string, UniqueString>(StringComparer.Ordinal);
        private readonly string _text;

        private UniqueString(string text)
        {
            _text = text;
        }

        public static UniqueString Intern(string text) => Interned.GetOrAdd(text ?? throw new ArgumentNullException(nameof(text)), t => new UniqueString(t));

        public override string ToString() => _text;
    }
}
