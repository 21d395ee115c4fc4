/*
 * Extension methods move values between Rhino geometry and the integer module grid. Doubles are
 * rounded to whole multiples of Arrangement.Building.GlobalScope and multiplied back, and grid
 * points and frames become Rhino points, planes, rectangles and Grasshopper paths. Rhino
 * transforms are reduced to QTM values through XFromAdapter. Octon and QM values pick the
 * axis-aligned offsets and outward vectors used to place grips and anchor lines at unit corners.
 */
using Alpha_Build.AlphaBuild.Primitive;
using Alpha_Build.AlphaBuild.Primitive.Frames;
using Alpha_Build.AlphaBuild.Topology;
using Alpha_Build.AlphaBuild.Utilities;
using Grasshopper.Kernel.Data;
using Rhino.DocObjects;
using Rhino.Geometry;
using System.Collections.Generic;

namespace Alpha_Build.AlphaBuild.Adaptor
{
	public static class AlphaExtend
    {
        /// <summary>
        /// Rounds x to the nearest module count, returned in module, and returns the factor that
        /// stretches x onto that length; if GlobalScope were 3 and x 7, module is 2 and the factor
        /// is 6/7.
        /// </summary>
        public static double GetModularScale(this double x, out int module)
            => Arrangement.Building.GlobalScope * (module = x.Modularize()) / x;
        public static bool IsAlpha(this InstanceObject a)
            => a.InstanceDefinition.Name.StartsWith("Alpha") ;

        #region Geometry
        /// <summary>
        /// Starts at the octon's unit corner, converted to model units, and moves by the octon's
        /// along/offset vector.
        /// </summary>
        public static Point3d HemiGrip(this Arrangement.Instance_Unit a, Octon x, double along, double offset)
            => a.Corners[x.Corner].ToPoint() + x.Hemi_Vector(along, offset);
        /// <summary>
        /// The line starts at the grip, points outward from the octon's side and is twice the
        /// offset long.
        /// </summary>
        public static Line HemiAnchorLine(this Arrangement.Instance_Unit a, Octon x, double along, double offset)
            => new Line(a.HemiGrip(x, along, offset), x.Out_Vector(x.Side) * 2 * offset);
        /// <summary>
        /// Side values 0 to 3 map to -Y, +X, +Y and -X; any other value also gives -X.
        /// </summary>
        public static Vector3d Out_Vector(this QM x) 
            => x.Value switch {
                0 => new Vector3d(0, -1, 0),
                1 => new Vector3d(1, 0, 0),
                2 => new Vector3d(0, 1, 0),
                _ => new Vector3d(-1, 0, 0)
            };
        /// <summary>
        /// Values 0, 1, 4 and 5 put along on X and offset on Y, and the other values swap the axes,
        /// each with its own signs.
        /// </summary>
        public static Vector3d Hemi_Vector(this Octon x, double alongen, double offseten)
            => x.Value switch {
                0 => new Vector3d(alongen, offseten, 0),
                1 => new Vector3d(-alongen, offseten, 0),
                2 => new Vector3d(-offseten, alongen, 0),
                3 => new Vector3d(-offseten, -alongen, 0),
                4 => new Vector3d(-alongen, -offseten, 0),
                5 => new Vector3d(alongen, -offseten, 0),
                6 => new Vector3d(offseten, -alongen, 0),
                _ => new Vector3d(offseten, alongen, 0),
            };
        /// <summary>
        /// Math.Round rounds midpoints to even, so 2.5 modules becomes 2 and 3.5 becomes 4.
        /// </summary>
        public static int Modularize(this double x) 
            => ((int)System.Math.Round(x / Arrangement.Building.GlobalScope));
        public static Point3d UnitCenter(this HemiTarget a)
            => a.Owner.Center;
        public static Plane ToPlane(this Point3d a)
        {
            Plane p = Plane.WorldXY; 
            p.Origin = a; 
            return p;
        }
        public static Point3d ToPoint(this XY a) 
            => new Point3d(a.X.Demodularize(), a.Y.Demodularize(), 0);
        public static Vector3d ToVector(this XY a)
            => new Vector3d(a.X.Demodularize(), a.Y.Demodularize(), 0);
        public static Rectangle3d ToRectangle(this Frame a)
            => new Rectangle3d(a.Location.ToPlane(), a.X.Demodularize(), a.Y.Demodularize());
        /// <summary>
        /// Location and size are rounded separately, so the rounded far corner need not match the
        /// rounded box maximum.
        /// </summary>
        public static Frame ToFrame(this BoundingBox a) 
            => new Frame(a.Min.X.Modularize(), a.Min.Y.Modularize(), a.Diagonal.X.Modularize(), a.Diagonal.Y.Modularize());
        public static double Demodularize(this int a)
            => a*Arrangement.Building.GlobalScope;
        public static Plane ToPlane(this XY a)
        {
            Plane p = Plane.WorldXY;
            p.Origin = a.ToPoint();
            return p;
        }
        /// <summary>
        /// Branch indices run level, then row Y, then column X.
        /// </summary>
        public static GH_Path ToPath(this XY a, int level)
            => new GH_Path(new int[] { level, a.Y, a.X });
        public static Point3d DatumCenter(this AnchorFuse a)
            => a.Owner.Center;
        public static QTM AlphaXForm(this Transform x)
            => new XFromAdapter(x).Compact;
        public static XY AlphaPoint(this Point3d x)
            => new XY((int)System.Math.Round(x.X / Arrangement.Building.GlobalScope), (int)System.Math.Round(x.Y / Arrangement.Building.GlobalScope));
        /// <summary>
        /// Treats the list as an insertion-ordered set: it returns the existing index of x, or
        /// appends x and returns the new last index, so duplicates are never added.
        /// </summary>
        public static int GetIndex(this List<int> a, int x)
        {
            int y = a.IndexOf(x);
            if (y > -1) return y;
            y = a.Count;
            a.Add(x);
            return y;
        }
        public static BoundingBox GetBoundingBox(this RhinoObject[] objects, bool acc = true)
        {
            // Starting from BoundingBox.Empty means an empty array returns that invalid box.
            BoundingBox bb = BoundingBox.Empty;
            foreach (var ro in objects) bb.Union(ro.Geometry.GetBoundingBox(acc));
            return bb;
        }
        #endregion

        /// <summary>
        /// Only the diagonal is converted, so the result is the box size in modules, not its
        /// position.
        /// </summary>
        public static XY ToXY(this BoundingBox box) => box.Diagonal.ToXY();
        public static XY ToXY(this Vector3d v) => new XY(v.X.Modularize(), v.Y.Modularize());
    }
}
