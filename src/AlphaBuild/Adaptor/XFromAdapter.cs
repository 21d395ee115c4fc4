/*
 * Converts between Rhino transforms and QTM values, which are quarter-turn rotations with an
 * optional mirror. Reading a Transform keeps only its rounded upper-left 2x2 block and packs it
 * into a code that Compact matches against eight supported cases. The ToTransForm overloads go the
 * other way and build mirror, rotation and translation.
 */
using Alpha_Build.AlphaBuild.Primitive;
using Alpha_Build.AlphaBuild.Primitive.Frames;
using Alpha_Build.AlphaBuild.Topology;

using Rhino.Geometry;

namespace Alpha_Build.AlphaBuild.Adaptor
{
    public struct XFromAdapter
    {
        public readonly int M00, M01, M10, M11;
        public XFromAdapter(Transform x)
        {
            M00 = (int)System.Math.Round(x.M00);
            M01 = (int)System.Math.Round(x.M01);
            M10 = (int)System.Math.Round(x.M10);
            M11 = (int)System.Math.Round(x.M11);
        }
        /// <summary>
        /// The product applies right to left: when Flip is set, a mirror across the YZ plane
        /// (negating X) comes first, then the quarter-turn rotation about the origin, then the move
        /// to the story anchor plus the frame's pin; a null owner uses XY.Zero.
        /// </summary>
        public static Transform ToTransForm(QTM q, Frame frame, Story owner)
        {
            XY anchor = owner?.Anchor ?? XY.Zero;
            XY pin = frame.GetPin(q);
            Transform transform = Transform.Translation(
                (anchor + (PrimeXY)pin).ToVector()) *
                    Transform.Rotation((int)q.Rotary * System.Math.PI / 2, Point3d.Origin);
            if (q.Flip) transform *= Transform.Mirror(Plane.WorldYZ);
            return transform;
        }
        public static Transform ToTransForm(QTM q, Point3d a)
        {
            Transform transform = 
                Transform.Translation((Vector3d)a)*
                Transform.Rotation((int)q.Rotary * System.Math.PI / 2, Point3d.Origin);
            if (q.Flip) transform *= Transform.Mirror(Plane.WorldYZ);
            return transform;
        }
        public static Transform ToTransForm(QTM q)
        {
            Transform transform = Transform.Rotation((int)q.Rotary * System.Math.PI / 2, Point3d.Origin);
            if (q.Flip) transform *= Transform.Mirror(Plane.WorldYZ);
            return transform;
        }
        /// <summary>
        /// Each entry becomes two bits: 0 gives 0, 1 gives 1, -1 gives 2 and anything else gives 3.
        /// </summary>
        int EntryCode(int a)
            => a switch
            {
                0 => 0,
                1 => 1,
                -1 => 2,
                _ => 3,
            };
        public override int GetHashCode()
            => (EntryCode(M00) << 6) | (EntryCode(M01) << 4) | (EntryCode(M10) << 2) | EntryCode(M11);
        /// <summary>
        /// The identity block gives 1&lt;&lt;6 | 1 = 65, and negating both diagonal entries gives
        /// 2&lt;&lt;6 | 2 = 130; scaled or skewed blocks fall outside the list and throw.
        /// </summary>
        public QTM Compact
            => this.GetHashCode() switch
            {
                65 => new QTM(QM.A),
                130 => new QTM(QM.C),
                36 => new QTM(QM.B),
                24 => new QTM(QM.D),
                129 => new QTM(QM.A, true),
                66 => new QTM(QM.C, true),
                40 => new QTM(QM.B, true),
                20 => new QTM(QM.D, true),
                _ => throw new System.Exception("The given transform is not supported by Alpha^Build")
            };
    }
}
