/*
 * Extension helpers that move values between integer grid units and Rhino geometry. Modularize
 * divides a model length by AlphaManager.GlobalScope and rounds, and Demodularize multiplies back.
 * The point, vector, plane, rectangle and frame conversions are built on these two, always in the
 * XY plane with Z set to zero. The QM and Octon helpers turn side codes into unit directions for
 * grips and anchor lines.
 */
using Grasshopper.Kernel.Data;
using Alpha_Build;
using Alpha_Build.Kernel.Primitive.Frames;
using Rhino.DocObjects;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Targets;
using Alpha_Build.Kernel.Topology;
using Eto.Forms;
using static Rhino.RhinoMath;
using Enumerable = System.Linq.Enumerable;

namespace Alpha_Build.Kernel.Primitive
{
	public static class AlphaExtend
	{
		/// <summary>
		/// Snaps x to a whole number of GlobalScope steps and returns the factor that stretches x
		/// onto that snapped length; if GlobalScope were 100, x = 240 gives module 2 and 200 / 240
		/// ≈ 0.83.
		/// </summary>
		public static double GetModularScale(this double x, out int module)
		{
			module = Modularize(x);
			return AlphaManager.GlobalScope * module / x;
		}

		public static bool IsAlpha(this InstanceObject a)
			=> a.InstanceDefinition.Name.StartsWith("Alpha");

		public static Point3d HemiGrip(this Instance_Unit a, Octon x, double along, double offset)
			=> a.Corners[x.Corner].ToPoint() + x.Hemi_Vector(along, offset);

		/// <summary>
		/// Hemi_Vector's offset points inward and this line runs outward for twice the offset, so
		/// it starts offset inside the side and ends the same distance outside it.
		/// </summary>
		public static Line HemiAnchorLine(this Instance_Unit a, Octon x, double along, double offset)
			=> new Line(a.HemiGrip(x, along, offset), x.Side.Out_Vector() * 2 * offset);

		/// <summary>
		/// Side A faces -Y, B +X, C +Y and D -X, matching the bottom, right, top and left edges of
		/// the corner layout in Frame.Quad.
		/// </summary>
		public static Vector3d Out_Vector(this QM x)
		{
			switch (x.Value)
			{
				case 0:
					return new Vector3d(0, -1, 0);
				case 1:
					return new Vector3d(1, 0, 0);
				case 2:
					return new Vector3d(0, 1, 0);
				default:
					return new Vector3d(-1, 0, 0);
			}
		}

		/// <summary>
		/// Along runs on the octon's side, away from its corner toward the side's other end, and
		/// offset points opposite that side's Out_Vector; value 3 (side B, corner C) gives
		/// (-offset, -along).
		/// </summary>
		public static Vector3d Hemi_Vector(this Octon x, double alongen, double offseten)
		{
			switch (x.Value)
			{	
				case 0:
					return new Vector3d(alongen, offseten, 0);
				case 1:
					return new Vector3d(-alongen, offseten, 0);
				
				case 2:
					return new Vector3d(-offseten, alongen, 0);
				case 3:
					return new Vector3d(-offseten, -alongen, 0);
				
				case 4:
					return new Vector3d(-alongen, -offseten, 0);
				case 5:
					return new Vector3d(alongen, -offseten, 0);

				case 6:
					return new Vector3d(offseten, -alongen, 0);

				default:
					return new Vector3d(offseten, alongen, 0);
			}
		}

		public static int Modularize(this double x) => (x / AlphaManager.GlobalScope).Round();
		public static Point3d UnitCenter(this HemiEdge a) => a.Owner.Center;
		public static Plane ToPlane(this Point3d a)
		{
			var plane = Plane.WorldXY;
			plane.Origin = a;
			return plane;
		}
		public static Point3d ToPoint(this XY a) => new Point3d(a.X.Demodularize(), a.Y.Demodularize(), 0);
		public static Vector3d ToVector(this XY a) => new Vector3d(a.X.Demodularize(), a.Y.Demodularize(), 0);


		public static Rectangle3d ToRectangle(this Frame a) 
			=> new Rectangle3d(a.Location.ToPlane(), a.X.Demodularize(), a.Y.Demodularize());

		/// <summary>
		/// The minimum corner becomes the location and the diagonal the size, each snapped on its
		/// own.
		/// </summary>
		public static Frame ToFrame(this BoundingBox a) 
			=> new Frame(
				a.Min.X.Modularize(), a.Min.Y.Modularize(), 
				a.Diagonal.X.Modularize(), a.Diagonal.Y.Modularize());

		public static double Demodularize(this int a) => a * AlphaManager.GlobalScope;

		public static float DemodularizeF(this int a) => a * (float) AlphaManager.GlobalScope;

		public static Plane ToPlane(this XY a)
		{
			var plane = Plane.WorldXY;
			plane.Origin = a.ToPoint();
			return plane;
		}

		public static GH_Path ToPath(this XY a, int level) => new GH_Path(level, a.Y, a.X);

		public static Point3d DatumCenter(this AnchorFuse a) => a.Owner.Center;

		public static QTM AlphaXForm(this Transform x) => new XFromAdapter(x).Compact;

		public static XY ToXY(this Point3d p) => new XY(p.X.Modularize(), p.Y.Modularize());

		/// <summary>
		/// Returns the existing index of x, or appends x and returns its new index, so this call
		/// never adds a duplicate.
		/// </summary>
		public static int GetIndex(this List<int> a, int x)
		{
			var y = a.IndexOf(x);
			if (y >= 0) return y;
			y = a.Count;
			a.Add(x);
			return y;
		}

		public static BoundingBox GetBoundingBox(this RhinoObject[] objects, bool acc = true)
		{
			var b = BoundingBox.Empty;
			foreach (var o in objects)
				b.Union(o.Geometry.GetBoundingBox(acc));
			return b;
		}

		public static PrimeXY ToXY(this Size a) => new PrimeXY(a.Width, a.Height);

		/// <summary>
		/// The int cast truncates toward zero after dividing by GlobalScope and by 100; a missing
		/// group gives an empty string, which int.Parse rejects.
		/// </summary>
		public static int GetModularInt(this Match m, string key) 
			=> (int) (int.Parse(m.Groups[key].Value) / AlphaManager.GlobalScope /100);

		public static XY ToXY(this BoundingBox box) => box.Diagonal.ToXY();

		public static XY ToXY(this Vector3d v) => new XY(v.X.Modularize(), v.Y.Modularize());
	}
}
