// Stand-in for AutoCAD's geometry types (AcDbMgd.dll), written for this project.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public static Point2d Origin => new Point2d(0, 0);

        public static Point2d operator *(Point2d p, double s) => new Point2d(p.X * s, p.Y * s);

        public static Point2d operator *(double s, Point2d p) => p * s;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1})", X, Y);
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public static Vector3d XAxis => new Vector3d(1, 0, 0);

        public static Vector3d YAxis => new Vector3d(0, 1, 0);

        public static Vector3d ZAxis => new Vector3d(0, 0, 1);

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public static Vector3d operator *(Vector3d v, double s) => new Vector3d(v.X * s, v.Y * s, v.Z * s);
    }

    /// <summary>
    /// A point; its text form (and the stand-in file's) is "x,y,z".
    /// </summary>
    public struct Point3d : IFormattable
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public static Point3d Origin => new Point3d(0, 0, 0);

        public double DistanceTo(Point3d point) => (point - this).Length;

        public bool IsEqualTo(Point3d point) => DistanceTo(point) < 1e-10;

        public Point3d TransformBy(Matrix3d transform) => transform.Apply(this);

        public Vector3d GetVectorTo(Point3d point) => point - this;

        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);

        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);

        public static Point3d Parse(string text)
        {
            var parts = text.Split(',');
            return new Point3d(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture));
        }

        public string ToString(string format, IFormatProvider provider) => string.Format(CultureInfo.InvariantCulture, "{0:R},{1:R},{2:R}", X, Y, Z);

        public override string ToString() => "(" + ToString(null, null) + ")";
    }

    /// <summary>
    /// Scale factors in x, y and z; its text form is "x,y,z".
    /// </summary>
    public struct Scale3d : IFormattable
    {
        public Scale3d(double factor)
            : this(factor, factor, factor)
        {
        }

        public Scale3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public static Scale3d Parse(string text)
        {
            var p = Point3d.Parse(text);
            return new Scale3d(p.X, p.Y, p.Z);
        }

        public string ToString(string format, IFormatProvider provider) => new Point3d(X, Y, Z).ToString(format, provider);
    }

    /// <summary>
    /// An affine transform of 3D points (rotations about the z axis, displacements and their products).
    /// </summary>
    public struct Matrix3d
    {
        // Row-major 3x4: the linear part and the translation; a default matrix is the identity.
        private readonly double[] _m;

        private Matrix3d(double[] m)
        {
            _m = m;
        }

        private double[] M => _m ?? new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0 };

        public static Matrix3d Identity => new Matrix3d(null);

        public static Matrix3d Displacement(Vector3d vector) => new Matrix3d(new double[] { 1, 0, 0, vector.X, 0, 1, 0, vector.Y, 0, 0, 1, vector.Z });

        /// <summary>
        /// A rotation by the angle about an axis through the center (the z axis direction is what plan views use).
        /// </summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            var rotation = new Matrix3d(new double[] { c, -s, 0, 0, s, c, 0, 0, 0, 0, 1, 0 });
            return Displacement(center - Point3d.Origin) * rotation * Displacement(Point3d.Origin - center);
        }

        /// <summary>
        /// The plane's coordinates to world coordinates; for a plane with normal z it is the identity.
        /// </summary>
        public static Matrix3d PlaneToWorld(Vector3d normal) => Identity;

        /// <summary>
        /// Scaling about the origin by other factors in x, y and z (as block references scale their blocks).
        /// </summary>
        internal static Matrix3d Scaling(double x, double y, double z) => new Matrix3d(new double[] { x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0 });

        /// <summary>
        /// A direction under the transform (its linear part only).
        /// </summary>
        internal Vector3d ApplyLinear(Vector3d v)
        {
            var m = M;
            return new Vector3d(m[0] * v.X + m[1] * v.Y + m[2] * v.Z, m[4] * v.X + m[5] * v.Y + m[6] * v.Z, m[8] * v.X + m[9] * v.Y + m[10] * v.Z);
        }

        /// <summary>
        /// The angle the transform turns the x axis by, in the xy plane.
        /// </summary>
        internal double RotationAngle
        {
            get
            {
                var x = ApplyLinear(Vector3d.XAxis);
                return Math.Atan2(x.Y, x.X);
            }
        }

        internal Point3d Apply(Point3d p)
        {
            var m = M;
            return new Point3d(m[0] * p.X + m[1] * p.Y + m[2] * p.Z + m[3], m[4] * p.X + m[5] * p.Y + m[6] * p.Z + m[7], m[8] * p.X + m[9] * p.Y + m[10] * p.Z + m[11]);
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[] x = a.M, y = b.M, r = new double[12];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    r[i * 4 + j] = x[i * 4] * y[j] + x[i * 4 + 1] * y[4 + j] + x[i * 4 + 2] * y[8 + j] + (j == 3 ? x[i * 4 + 3] : 0);
                }
            }
            return new Matrix3d(r);
        }

        public Matrix3d Inverse()
        {
            var m = M;
            double det = m[0] * (m[5] * m[10] - m[6] * m[9]) - m[1] * (m[4] * m[10] - m[6] * m[8]) + m[2] * (m[4] * m[9] - m[5] * m[8]);
            var inv = new double[12];
            inv[0] = (m[5] * m[10] - m[6] * m[9]) / det; inv[1] = (m[2] * m[9] - m[1] * m[10]) / det; inv[2] = (m[1] * m[6] - m[2] * m[5]) / det;
            inv[4] = (m[6] * m[8] - m[4] * m[10]) / det; inv[5] = (m[0] * m[10] - m[2] * m[8]) / det; inv[6] = (m[2] * m[4] - m[0] * m[6]) / det;
            inv[8] = (m[4] * m[9] - m[5] * m[8]) / det; inv[9] = (m[1] * m[8] - m[0] * m[9]) / det; inv[10] = (m[0] * m[5] - m[1] * m[4]) / det;
            for (int i = 0; i < 3; i++) { inv[i * 4 + 3] = -(inv[i * 4] * m[3] + inv[i * 4 + 1] * m[7] + inv[i * 4 + 2] * m[11]); }
            return new Matrix3d(inv);
        }
    }

    public struct Extents2d
    {
        public Extents2d(Point2d min, Point2d max)
        {
            MinPoint = min;
            MaxPoint = max;
        }

        public Point2d MinPoint { get; }

        public Point2d MaxPoint { get; }
    }
}
