// Stand-in for RhinoCommon (Rhino is a CAD host these machines lack): geometry value types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Rhino
{
    public static class RhinoMath
    {
        public const double UnsetValue = -1.23432101234321e+308;
        public const double ZeroTolerance = 2.3283064365386963e-10;
        public static bool IsValidDouble(double x) => x != UnsetValue && !double.IsNaN(x) && !double.IsInfinity(x);
    }
}

namespace Rhino.Geometry
{
    public struct Point3d : IEquatable<Point3d>
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Point3d Origin => new Point3d(0, 0, 0);
        public static Point3d Unset => new Point3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);
        public bool IsValid => RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z);

        public double DistanceTo(Point3d other) => (this - other).Length;
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3d operator +(Point3d p, Point3d q) => new Point3d(p.X + q.X, p.Y + q.Y, p.Z + q.Z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        public static Vector3d operator -(Point3d p, Point3d q) => new Vector3d(p.X - q.X, p.Y - q.Y, p.Z - q.Z);
        public static Point3d operator -(Point3d p) => new Point3d(-p.X, -p.Y, -p.Z);
        public static Point3d operator *(Point3d p, double t) => new Point3d(p.X * t, p.Y * t, p.Z * t);
        public static Point3d operator *(double t, Point3d p) => p * t;
        public static Point3d operator /(Point3d p, double t) => new Point3d(p.X / t, p.Y / t, p.Z / t);
        public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Point3d a, Point3d b) => !(a == b);
        public static explicit operator Vector3d(Point3d p) => new Vector3d(p.X, p.Y, p.Z);

        public bool Equals(Point3d other) => this == other;
        public override bool Equals(object obj) => obj is Point3d p && this == p;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
    }

    public struct Vector3d : IEquatable<Vector3d>
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Vector3d(Point3d p) : this(p.X, p.Y, p.Z) { }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Vector3d Zero => new Vector3d(0, 0, 0);
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public static Vector3d Unset => new Vector3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public bool IsZero => X == 0 && Y == 0 && Z == 0;
        public bool IsValid => RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z);

        public bool Unitize()
        {
            var l = Length;
            if (l <= RhinoMath.ZeroTolerance || !IsValid) return false;
            this = this / l;
            return true;
        }

        public static Vector3d CrossProduct(Vector3d a, Vector3d b)
            => new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
        public static Vector3d operator *(Vector3d a, double t) => new Vector3d(a.X * t, a.Y * t, a.Z * t);
        public static Vector3d operator *(double t, Vector3d a) => a * t;
        public static Vector3d operator /(Vector3d a, double t) => new Vector3d(a.X / t, a.Y / t, a.Z / t);
        public static double operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        public static bool operator ==(Vector3d a, Vector3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);
        public static explicit operator Point3d(Vector3d v) => new Point3d(v.X, v.Y, v.Z);

        public bool Equals(Vector3d other) => this == other;
        public override bool Equals(object obj) => obj is Vector3d v && this == v;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);
    }

    public struct Interval
    {
        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }

        public double T0 { get; set; }
        public double T1 { get; set; }

        public static Interval Unset => new Interval(RhinoMath.UnsetValue, RhinoMath.UnsetValue);
        public double Length => T1 - T0;
        public double Mid => 0.5 * (T0 + T1);
        public bool IsValid => RhinoMath.IsValidDouble(T0) && RhinoMath.IsValidDouble(T1);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", T0, T1);
    }

    /// <summary>Origin and three unit axes; ZAxis is XAxis x YAxis.</summary>
    public struct Plane
    {
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            var x = xDirection; x.Unitize();
            var y = yDirection - x * (x * yDirection); y.Unitize();
            Origin = origin; XAxis = x; YAxis = y; ZAxis = Vector3d.CrossProduct(x, y);
        }

        public Point3d Origin { get; set; }
        public Vector3d XAxis { get; set; }
        public Vector3d YAxis { get; set; }
        public Vector3d ZAxis { get; set; }

        public static Plane WorldXY => new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
        public static Plane WorldYZ => new Plane(Point3d.Origin, Vector3d.YAxis, Vector3d.ZAxis);
        public static Plane Unset => new Plane { Origin = Point3d.Unset, XAxis = Vector3d.Unset, YAxis = Vector3d.Unset, ZAxis = Vector3d.Unset };

        /// <summary>
        /// A plane counts as valid here as long as its origin and its X and Y axes hold valid,
        /// non-zero values: ZAxis is not looked at, and axes set through the property setters need
        /// not be unit length or at right angles. RhinoCommon's Plane.IsValid also rejects axes
        /// that do not form an orthonormal frame.
        /// </summary>
        public bool IsValid => Origin.IsValid && XAxis.IsValid && YAxis.IsValid && !XAxis.IsZero && !YAxis.IsZero;

        public Point3d PointAt(double u, double v) => Origin + XAxis * u + YAxis * v;
        public Point3d PointAt(double u, double v, double w) => Origin + XAxis * u + YAxis * v + ZAxis * w;

        /// <summary>Moves the origin and turns the axes; the frame is made orthonormal again.</summary>
        public bool Transform(Transform xform)
        {
            var o = xform * Origin;
            var x = xform * XAxis;
            var y = xform * YAxis;
            if (!x.Unitize()) return false;
            y -= x * (x * y);
            if (!y.Unitize()) return false;
            Origin = o; XAxis = x; YAxis = y; ZAxis = Vector3d.CrossProduct(x, y);
            return true;
        }

        public override string ToString() => $"Origin={Origin} XAxis={XAxis}, YAxis={YAxis}, ZAxis={ZAxis}";
    }

    public struct BoundingBox
    {
        public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }
        public BoundingBox(double minX, double minY, double minZ, double maxX, double maxY, double maxZ)
            : this(new Point3d(minX, minY, minZ), new Point3d(maxX, maxY, maxZ)) { }

        public BoundingBox(IEnumerable<Point3d> points)
        {
            this = Empty;
            foreach (var p in points) Union(p);
        }

        public Point3d Min { get; set; }
        public Point3d Max { get; set; }

        public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));
        public static BoundingBox Unset => new BoundingBox(Point3d.Unset, Point3d.Unset);

        public bool IsValid => Min.IsValid && Max.IsValid && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;
        public Vector3d Diagonal => Max - Min;
        public Point3d Center => new Point3d(0.5 * (Min.X + Max.X), 0.5 * (Min.Y + Max.Y), 0.5 * (Min.Z + Max.Z));

        public Point3d PointAt(double tx, double ty, double tz) => new Point3d(
            (1 - tx) * Min.X + tx * Max.X, (1 - ty) * Min.Y + ty * Max.Y, (1 - tz) * Min.Z + tz * Max.Z);

        /// <summary>Min corner first, then counter-clockwise on the bottom, then the top in the same order.</summary>
        public Point3d[] GetCorners() => new[]
        {
            new Point3d(Min.X, Min.Y, Min.Z), new Point3d(Max.X, Min.Y, Min.Z),
            new Point3d(Max.X, Max.Y, Min.Z), new Point3d(Min.X, Max.Y, Min.Z),
            new Point3d(Min.X, Min.Y, Max.Z), new Point3d(Max.X, Min.Y, Max.Z),
            new Point3d(Max.X, Max.Y, Max.Z), new Point3d(Min.X, Max.Y, Max.Z)
        };

        /// <summary>An invalid box takes the other one as it is; an invalid other changes nothing.</summary>
        public void Union(BoundingBox other)
        {
            if (!other.IsValid) return;
            if (!IsValid) { this = other; return; }
            Min = new Point3d(Math.Min(Min.X, other.Min.X), Math.Min(Min.Y, other.Min.Y), Math.Min(Min.Z, other.Min.Z));
            Max = new Point3d(Math.Max(Max.X, other.Max.X), Math.Max(Max.Y, other.Max.Y), Math.Max(Max.Z, other.Max.Z));
        }

        public void Union(Point3d p)
        {
            if (!p.IsValid) return;
            Union(new BoundingBox(p, p));
        }

        public static BoundingBox Union(BoundingBox a, BoundingBox b)
        {
            a.Union(b);
            return a;
        }

        /// <summary>Becomes the box around the eight transformed corners.</summary>
        public bool Transform(Transform xform)
        {
            if (!IsValid) return false;
            this = new BoundingBox(GetCorners().Select(c => xform * c));
            return IsValid;
        }

        public override string ToString() => $"{Min} - {Max}";
    }

    /// <summary>A box given by a plane and an interval on each of its axes.</summary>
    public struct Box
    {
        public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize)
        {
            Plane = basePlane; X = xSize; Y = ySize; Z = zSize;
        }

        public Box(BoundingBox bbox)
        {
            Plane = Plane.WorldXY;
            X = new Interval(bbox.Min.X, bbox.Max.X);
            Y = new Interval(bbox.Min.Y, bbox.Max.Y);
            Z = new Interval(bbox.Min.Z, bbox.Max.Z);
        }

        public Plane Plane { get; set; }
        public Interval X { get; set; }
        public Interval Y { get; set; }
        public Interval Z { get; set; }

        public static Box Empty => new Box(Plane.WorldXY, Interval.Unset, Interval.Unset, Interval.Unset);

        public bool IsValid => Plane.IsValid && X.IsValid && Y.IsValid && Z.IsValid;
        public Point3d Center => Plane.PointAt(X.Mid, Y.Mid, Z.Mid);

        public Point3d[] GetCorners() => new[]
        {
            Plane.PointAt(X.T0, Y.T0, Z.T0), Plane.PointAt(X.T1, Y.T0, Z.T0),
            Plane.PointAt(X.T1, Y.T1, Z.T0), Plane.PointAt(X.T0, Y.T1, Z.T0),
            Plane.PointAt(X.T0, Y.T0, Z.T1), Plane.PointAt(X.T1, Y.T0, Z.T1),
            Plane.PointAt(X.T1, Y.T1, Z.T1), Plane.PointAt(X.T0, Y.T1, Z.T1)
        };

        public BoundingBox BoundingBox => IsValid ? new BoundingBox(GetCorners()) : BoundingBox.Empty;

        /// <summary>
        /// Maps the box: the plane's axes are carried by the transform and each interval is scaled
        /// by how much its axis stretches. A transform that skews the axes gives false and leaves
        /// the box as it was.
        /// </summary>
        public bool Transform(Transform xform)
        {
            if (!IsValid) return false;
            var p = Plane;
            var o = xform * p.Origin;
            var x = xform * p.XAxis;
            var y = xform * p.YAxis;
            var z = xform * p.ZAxis;
            double sx = x.Length, sy = y.Length, sz = z.Length;
            if (sx <= RhinoMath.ZeroTolerance || sy <= RhinoMath.ZeroTolerance || sz <= RhinoMath.ZeroTolerance) return false;
            x /= sx; y /= sy; z /= sz;
            const double tol = 1e-9;
            if (Math.Abs(x * y) > tol || Math.Abs(y * z) > tol || Math.Abs(z * x) > tol) return false;
            var np = new Plane { Origin = o, XAxis = x, YAxis = y, ZAxis = Vector3d.CrossProduct(x, y) };
            // A mirror turns the frame left-handed: the plane stays right-handed and the z
            // interval is flipped instead.
            var flip = np.ZAxis * z < 0 ? -1 : 1;
            Plane = np;
            X = new Interval(X.T0 * sx, X.T1 * sx);
            Y = new Interval(Y.T0 * sy, Y.T1 * sy);
            Z = flip > 0 ? new Interval(Z.T0 * sz, Z.T1 * sz) : new Interval(-Z.T1 * sz, -Z.T0 * sz);
            return true;
        }

        public override string ToString() => $"Box {X} x {Y} x {Z} on {Plane}";
    }

    /// <summary>A rectangle on a plane: intervals along its X and Y axes.</summary>
    public struct Rectangle3d
    {
        public Rectangle3d(Plane plane, double width, double height) : this(plane, new Interval(0, width), new Interval(0, height)) { }

        public Rectangle3d(Plane plane, Interval width, Interval height)
        {
            Plane = plane; X = width; Y = height;
        }

        public Plane Plane { get; set; }
        public Interval X { get; set; }
        public Interval Y { get; set; }

        public bool IsValid => Plane.IsValid && X.IsValid && Y.IsValid;
        public double Width => Math.Abs(X.Length);
        public double Height => Math.Abs(Y.Length);
        public Point3d Center => Plane.PointAt(X.Mid, Y.Mid);

        /// <summary>0: (x0,y0), 1: (x1,y0), 2: (x1,y1), 3: (x0,y1).</summary>
        public Point3d Corner(int index)
        {
            switch (index)
            {
                case 0: return Plane.PointAt(X.T0, Y.T0);
                case 1: return Plane.PointAt(X.T1, Y.T0);
                case 2: return Plane.PointAt(X.T1, Y.T1);
                case 3: return Plane.PointAt(X.T0, Y.T1);
                default: throw new IndexOutOfRangeException();
            }
        }

        public BoundingBox BoundingBox => new BoundingBox(Enumerable.Range(0, 4).Select(Corner));

        public bool Transform(Transform xform)
        {
            var p = Plane;
            var x = xform * p.XAxis;
            var y = xform * p.YAxis;
            double sx = x.Length, sy = y.Length;
            var o = xform * p.Origin;
            if (sx <= RhinoMath.ZeroTolerance || sy <= RhinoMath.ZeroTolerance) return false;
            x /= sx; y /= sy;
            if (Math.Abs(x * y) > 1e-9) return false;
            Plane = new Plane { Origin = o, XAxis = x, YAxis = y, ZAxis = Vector3d.CrossProduct(x, y) };
            X = new Interval(X.T0 * sx, X.T1 * sx);
            Y = new Interval(Y.T0 * sy, Y.T1 * sy);
            return true;
        }

        public Point3d[] ToPoints() => new[] { Corner(0), Corner(1), Corner(2), Corner(3), Corner(0) };

        /// <summary>The closed outline as a degree-1 curve.</summary>
        public NurbsCurve ToNurbsCurve() => new NurbsCurve(ToPoints());

        public override string ToString() => $"R{{{Width} x {Height}}} at {Plane.Origin}";
    }

    public struct Line
    {
        public Line(Point3d from, Point3d to) { From = from; To = to; }
        public Line(Point3d start, Vector3d span) : this(start, start + span) { }

        public Point3d From { get; set; }
        public Point3d To { get; set; }

        public bool IsValid => From.IsValid && To.IsValid && From != To;
        public double Length => From.DistanceTo(To);
        public Vector3d Direction => To - From;
        public BoundingBox BoundingBox => new BoundingBox(new[] { From, To });

        public bool Transform(Transform xform)
        {
            From = xform * From;
            To = xform * To;
            return true;
        }

        public NurbsCurve ToNurbsCurve() => new NurbsCurve(new[] { From, To });

        public override string ToString() => $"{From} → {To}";
    }
}
