// Stand-in for RhinoCommon (Rhino is a CAD host these machines lack): the 4x4 transform.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
    /// <summary>
    /// Row-major 4x4 matrix acting on column points: p' = M * p. In a product a * b, b acts first.
    /// </summary>
    public struct Transform : IEquatable<Transform>
    {
        public Transform(double diagonalValue) : this()
        {
            M00 = M11 = M22 = diagonalValue;
            M33 = 1;
        }

        public double M00 { get; set; }
        public double M01 { get; set; }
        public double M02 { get; set; }
        public double M03 { get; set; }
        public double M10 { get; set; }
        public double M11 { get; set; }
        public double M12 { get; set; }
        public double M13 { get; set; }
        public double M20 { get; set; }
        public double M21 { get; set; }
        public double M22 { get; set; }
        public double M23 { get; set; }
        public double M30 { get; set; }
        public double M31 { get; set; }
        public double M32 { get; set; }
        public double M33 { get; set; }

        public static Transform Identity => new Transform(1);

        public static Transform Translation(Vector3d motion) => Translation(motion.X, motion.Y, motion.Z);

        public static Transform Translation(double dx, double dy, double dz)
        {
            var t = Identity;
            t.M03 = dx; t.M13 = dy; t.M23 = dz;
            return t;
        }

        /// <summary>Turns by angleRadians about the Z axis through the centre (counter-clockwise seen from +Z).</summary>
        public static Transform Rotation(double angleRadians, Point3d rotationCenter)
        {
            double c = Math.Cos(angleRadians), s = Math.Sin(angleRadians);
            // Exact quarter turns keep exact zeros, so rounding does not leak into the matrix.
            if (Math.Abs(c) < 1e-15) c = 0;
            if (Math.Abs(s) < 1e-15) s = 0;
            var r = Identity;
            r.M00 = c; r.M01 = -s; r.M10 = s; r.M11 = c;
            return Translation((Vector3d)rotationCenter) * r * Translation(-(Vector3d)rotationCenter);
        }

        /// <summary>Reflection through the plane.</summary>
        public static Transform Mirror(Plane mirrorPlane)
        {
            var n = mirrorPlane.ZAxis;
            if (!n.Unitize()) return Identity;
            var d = (Vector3d)mirrorPlane.Origin * n;
            var m = Identity;
            m.M00 = 1 - 2 * n.X * n.X; m.M01 = -2 * n.X * n.Y; m.M02 = -2 * n.X * n.Z; m.M03 = 2 * d * n.X;
            m.M10 = -2 * n.Y * n.X; m.M11 = 1 - 2 * n.Y * n.Y; m.M12 = -2 * n.Y * n.Z; m.M13 = 2 * d * n.Y;
            m.M20 = -2 * n.Z * n.X; m.M21 = -2 * n.Z * n.Y; m.M22 = 1 - 2 * n.Z * n.Z; m.M23 = 2 * d * n.Z;
            return m;
        }

        /// <summary>Scales along the plane's axes, keeping the plane's origin fixed.</summary>
        public static Transform Scale(Plane plane, double xScaleFactor, double yScaleFactor, double zScaleFactor)
        {
            var toWorld = PlaneToPlane(Plane.WorldXY, plane);
            var toLocal = PlaneToPlane(plane, Plane.WorldXY);
            var s = Identity;
            s.M00 = xScaleFactor; s.M11 = yScaleFactor; s.M22 = zScaleFactor;
            return toWorld * s * toLocal;
        }

        /// <summary>Moves a point's coordinates in plane0's frame to the same coordinates in plane1's frame.</summary>
        public static Transform PlaneToPlane(Plane plane0, Plane plane1)
        {
            Vector3d[] a = { plane0.XAxis, plane0.YAxis, plane0.ZAxis }, b = { plane1.XAxis, plane1.YAxis, plane1.ZAxis };
            var m = Identity;
            var v = new double[9];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                {
                    double sum = 0;
                    for (int k = 0; k < 3; k++)
                        sum += Comp(b[k], r) * Comp(a[k], c);
                    v[r * 3 + c] = sum;
                }
            m.M00 = v[0]; m.M01 = v[1]; m.M02 = v[2];
            m.M10 = v[3]; m.M11 = v[4]; m.M12 = v[5];
            m.M20 = v[6]; m.M21 = v[7]; m.M22 = v[8];
            var o = m * plane0.Origin;
            m.M03 = plane1.Origin.X - o.X;
            m.M13 = plane1.Origin.Y - o.Y;
            m.M23 = plane1.Origin.Z - o.Z;
            return m;
        }

        private static double Comp(Vector3d v, int i) => i == 0 ? v.X : i == 1 ? v.Y : v.Z;

        public static Transform operator *(Transform a, Transform b)
        {
            double[] x = a.ToArray(), y = b.ToArray(), r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < 4; k++) sum += x[i * 4 + k] * y[k * 4 + j];
                    r[i * 4 + j] = sum;
                }
            return FromArray(r);
        }

        public static Point3d operator *(Transform m, Point3d p)
        {
            var w = m.M30 * p.X + m.M31 * p.Y + m.M32 * p.Z + m.M33;
            if (w == 0) w = 1;
            return new Point3d(
                (m.M00 * p.X + m.M01 * p.Y + m.M02 * p.Z + m.M03) / w,
                (m.M10 * p.X + m.M11 * p.Y + m.M12 * p.Z + m.M13) / w,
                (m.M20 * p.X + m.M21 * p.Y + m.M22 * p.Z + m.M23) / w);
        }

        /// <summary>Vectors take the linear part only; translation does not move them.</summary>
        public static Vector3d operator *(Transform m, Vector3d v) => new Vector3d(
            m.M00 * v.X + m.M01 * v.Y + m.M02 * v.Z,
            m.M10 * v.X + m.M11 * v.Y + m.M12 * v.Z,
            m.M20 * v.X + m.M21 * v.Y + m.M22 * v.Z);

        public static bool operator ==(Transform a, Transform b)
        {
            double[] x = a.ToArray(), y = b.ToArray();
            for (int i = 0; i < 16; i++)
                if (x[i] != y[i]) return false;
            return true;
        }

        public static bool operator !=(Transform a, Transform b) => !(a == b);

        internal double[] ToArray() => new[]
        {
            M00, M01, M02, M03, M10, M11, M12, M13, M20, M21, M22, M23, M30, M31, M32, M33
        };

        internal static Transform FromArray(double[] a) => new Transform
        {
            M00 = a[0], M01 = a[1], M02 = a[2], M03 = a[3],
            M10 = a[4], M11 = a[5], M12 = a[6], M13 = a[7],
            M20 = a[8], M21 = a[9], M22 = a[10], M23 = a[11],
            M30 = a[12], M31 = a[13], M32 = a[14], M33 = a[15]
        };

        public bool Equals(Transform other) => this == other;
        public override bool Equals(object obj) => obj is Transform t && this == t;
        public override int GetHashCode()
        {
            int h = 17;
            foreach (var v in ToArray()) h = h * 31 + v.GetHashCode();
            return h;
        }

        public override string ToString()
        {
            var a = ToArray();
            return string.Format(CultureInfo.InvariantCulture,
                "R0=({0},{1},{2},{3}), R1=({4},{5},{6},{7}), R2=({8},{9},{10},{11}), R3=({12},{13},{14},{15})",
                a[0], a[1], a[2], a[3], a[4], a[5], a[6], a[7], a[8], a[9], a[10], a[11], a[12], a[13], a[14], a[15]);
        }
    }
}
