// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
using System;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public static readonly XYZ BasisX = new XYZ(1, 0, 0);
        public static readonly XYZ BasisY = new XYZ(0, 1, 0);
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);

        public XYZ Multiply(double value) => new XYZ(X * value, Y * value, Z * value);

        public XYZ Divide(double value) => new XYZ(X / value, Y / value, Z / value);

        public XYZ Add(XYZ source) => this + source;

        public XYZ Subtract(XYZ source) => this - source;

        public double DistanceTo(XYZ source) => (this - source).GetLength();

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);

        public static XYZ operator *(XYZ a, double value) => a.Multiply(value);

        public static XYZ operator /(XYZ a, double value) => a.Divide(value);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);
    }

    public class UV
    {
        public static readonly UV Zero = new UV(0, 0);

        public UV(double u, double v)
        {
            U = u;
            V = v;
        }

        public double U { get; }

        public double V { get; }

        public static UV operator +(UV a, UV b) => new UV(a.U + b.U, a.V + b.V);

        public static UV operator -(UV a, UV b) => new UV(a.U - b.U, a.V - b.V);

        public static UV operator /(UV a, double value) => new UV(a.U / value, a.V / value);
    }

    public class BoundingBoxUV
    {
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV)
        {
            Min = new UV(minU, minV);
            Max = new UV(maxU, maxV);
        }

        public UV Min { get; set; }

        public UV Max { get; set; }
    }

    public class Outline
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint)
        {
            MinimumPoint = minimumPoint;
            MaximumPoint = maximumPoint;
        }

        public XYZ MinimumPoint { get; set; }

        public XYZ MaximumPoint { get; set; }

        public double GetDiagonalLength() => (MaximumPoint - MinimumPoint).GetLength();

        public bool IsScaleValid(double scale) => scale > 0 && !double.IsInfinity(scale) && !double.IsNaN(scale);

        /// <summary>
        /// No check of the scale is made here, whereas Revit's Scale throws for a scale that
        /// IsScaleValid rejects.
        /// </summary>
        public void Scale(double scale)
        {
            var center = (MinimumPoint + MaximumPoint) / 2;
            MinimumPoint = center + (MinimumPoint - center) * scale;
            MaximumPoint = center + (MaximumPoint - center) * scale;
        }
    }

    public enum Visibility
    {
        Visible,
        Invisible,
        NotVisibleInView
    }

    public abstract class Curve
    {
        public abstract double Length { get; }

        public Visibility Visibility { get; internal set; } = Visibility.Visible;

        public abstract XYZ GetEndPoint(int index);

        /// <summary>
        /// The point at a parameter: a normalized one runs from 0 at the start to 1 at the end.
        /// </summary>
        public abstract XYZ Evaluate(double parameter, bool normalized);
    }

    public class Line : Curve
    {
        private readonly XYZ _start;
        private readonly XYZ _end;

        private Line(XYZ start, XYZ end)
        {
            _start = start;
            _end = end;
        }

        /// <summary>
        /// Any two points are accepted, even equal ones, which then give a zero Length and a NaN
        /// Direction; Revit's CreateBound throws when the endpoints are too close together.
        /// </summary>
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) => new Line(endpoint1, endpoint2);

        public override double Length => _start.DistanceTo(_end);

        public XYZ Direction => (_end - _start) / Length;

        /// <summary>
        /// Any index other than 0 gives the end point, whereas Revit throws for an index other than
        /// 0 or 1.
        /// </summary>
        public override XYZ GetEndPoint(int index) => index == 0 ? _start : _end;

        public override XYZ Evaluate(double parameter, bool normalized) => _start + (_end - _start) * (normalized ? parameter : parameter / Length);
    }

    public class Transform
    {
        public static Transform Identity => new Transform();
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public byte Red { get; set; }

        public byte Green { get; set; }

        public byte Blue { get; set; }

        /// <summary>
        /// This is always true here, while Revit's IsValid is false for a color that holds no
        /// value.
        /// </summary>
        public bool IsValid => true;

        internal static Color Parse(string text)
        {
            var parts = text.Split(',');
            return new Color(byte.Parse(parts[0], CultureInfo.InvariantCulture), byte.Parse(parts[1], CultureInfo.InvariantCulture), byte.Parse(parts[2], CultureInfo.InvariantCulture));
        }

        public override string ToString() => Red + "," + Green + "," + Blue;
    }
}
