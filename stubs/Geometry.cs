// A plain stand-in for AutoCAD's .NET API (Autodesk.AutoCAD.Geometry), so that the plug-in runs without AutoCAD.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public double GetDistanceTo(Point2d p) { return Math.Sqrt((p.X - X) * (p.X - X) + (p.Y - Y) * (p.Y - Y)); }
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public Vector3d GetVectorTo(Point3d p) { return new Vector3d(p.X - X, p.Y - Y, p.Z - Z); }
        public Point3d Add(Vector3d v) { return new Point3d(X + v.X, Y + v.Y, Z + v.Z); }
        public Point3d TransformBy(Matrix3d m) { return m.Apply(X, Y, Z, 1).AsPoint(); }
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }
        public Vector3d MultiplyBy(double f) { return new Vector3d(X * f, Y * f, Z * f); }
        public Vector3d GetNormal() { return MultiplyBy(1 / Length); }
        internal Point3d AsPoint() { return new Point3d(X, Y, Z); }
    }

    public struct Scale3d
    {
        public Scale3d(double factor) : this(factor, factor, factor) { }
        public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public struct CoordinateSystem3d
    {
        public Point3d Origin { get; internal set; }
        public Vector3d Xaxis { get; internal set; }
        public Vector3d Yaxis { get; internal set; }
        public Vector3d Zaxis { get; internal set; }
    }

    /// <summary>A 4x4 matrix in rows, acting on column vectors: (a * b) applies b first.</summary>
    public struct Matrix3d
    {
        private readonly double[] m;

        private Matrix3d(double[] rows) { m = rows; }

        public static Matrix3d Identity
        {
            get { return new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }); }
        }

        private double[] M { get { return m ?? Identity.m; } }

        public static Matrix3d Displacement(Vector3d v)
        {
            return new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });
        }

        internal static Matrix3d Scaling(Scale3d s)
        {
            return new Matrix3d(new double[] { s.X, 0, 0, 0, 0, s.Y, 0, 0, 0, 0, s.Z, 0, 0, 0, 0, 1 });
        }

        public static Matrix3d Scaling(double factor, Point3d center)
        {
            return AboutPoint(Scaling(new Scale3d(factor)), center);
        }

        /// <summary>Turns by angle, counter-clockwise looking down the axis, about center.</summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            return AboutPoint(new Matrix3d(new double[] {
                t * u.X * u.X + c, t * u.X * u.Y - s * u.Z, t * u.X * u.Z + s * u.Y, 0,
                t * u.X * u.Y + s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z - s * u.X, 0,
                t * u.X * u.Z - s * u.Y, t * u.Y * u.Z + s * u.X, t * u.Z * u.Z + c, 0,
                0, 0, 0, 1 }), center);
        }

        private static Matrix3d AboutPoint(Matrix3d a, Point3d p)
        {
            Vector3d v = new Point3d(0, 0, 0).GetVectorTo(p);
            return Displacement(v) * a * Displacement(v.MultiplyBy(-1));
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[] r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i * 4 + j] += a.M[i * 4 + k] * b.M[k * 4 + j];
            return new Matrix3d(r);
        }

        internal Vector3d Apply(double x, double y, double z, double w)
        {
            double[] a = M;
            return new Vector3d(a[0] * x + a[1] * y + a[2] * z + a[3] * w,
                                a[4] * x + a[5] * y + a[6] * z + a[7] * w,
                                a[8] * x + a[9] * y + a[10] * z + a[11] * w);
        }

        public CoordinateSystem3d CoordinateSystem3d
        {
            get
            {
                return new CoordinateSystem3d
                {
                    Origin = Apply(0, 0, 0, 1).AsPoint(),
                    Xaxis = Apply(1, 0, 0, 0),
                    Yaxis = Apply(0, 1, 0, 0),
                    Zaxis = Apply(0, 0, 1, 0)
                };
            }
        }
    }
}
