/*
 * Integer rectangle whose size comes from PrimeXY and whose Location can change. Quad, Quads and
 * the Octon indexer give corners in the order A at the location, B along +X, C opposite and D
 * along +Y. Rotate and Translate change the frame in place, while Duplicate and Parse build new
 * frames.
 */
using System.Text.RegularExpressions;
using Rhino.Geometry;

namespace Alpha_Build.Kernel.Primitive.Frames
{
	public class Frame : PrimeXY
	{
		private static readonly Regex SizeParser = new Regex(@"(?<x>\d+)x(?<y>\d+)");
		private static readonly Regex LocParser = new Regex(@"(?<=[\(,])-?\d+");
		
		public XY Location { get; } = new XY(0, 0);

		public void Translate(XY XY)
		{
			if (XY != null) Location.Translate(XY);
		}

		public Frame(int x, int y) : base(x, y) { }

		public Frame(int lx, int ly, int x, int y) : base(x, y) => Location = new XY(lx, ly);

		/// <summary>
		/// The location object is stored, not copied, so later Translate or Rotate calls also move
		/// the caller's XY.
		/// </summary>
		public Frame(XY location, XY size) : base(size.X, size.Y) => Location = location;

		/// <summary>
		/// Returns a corner offset from the location, not an absolute point; side B gives (0,0),
		/// and side B alternate steps back to case 0 and gives (0,Y).
		/// </summary>
		public XY Delta(Octon datum)
		{
			var x = datum.Side;
			if (datum.Alternate) x--;
			switch (x.Value)
			{	
				case 0:
					return new XY(0, Y);
				case 1:
					return new XY(0, 0);
				case 2:
					return new XY(X, 0);
				default:
					return new XY(X, Y);
			}
		}

		/// <summary>
		/// Adds the alternate flag to the side, just as Octon.Corner does, and returns that corner
		/// in absolute coordinates.
		/// </summary>
		public XY this[Octon index]
		{
			get
			{
				var x = index.Side;
				if (index.Alternate) x++;
				var c = Location;
				switch (x.Value)
				{
					case 0:
						return c + new XY(0, 0);
					case 1:
						return c + new XY(X, 0);
					case 2:
						return c + new XY(X, Y);
					case 3:
						return c + new XY(0, Y);
					default:
						return c + new XY(0, 0);
				}
			}
		}

		public override string ToString() => $"Frame {X}x{Y} {Location}";

		/// <summary>
		/// Reads ToString's format: "Frame 3x2 (5,-1)" gives size 3x2 at (5,-1). With no size match
		/// it returns null; with fewer than two location numbers the location stays (0,0).
		/// </summary>
		public static Frame Parse(string s)
		{
			var sm = SizeParser.Match(s);
			if (!sm.Success) return null;
			var frame = new Frame(parser(sm, "x"), parser(sm, "y"));
			var lm = LocParser.Matches(s);
			if (lm.Count >= 2)
			{
				var v = int.Parse(lm[0].Value);
				var u = int.Parse(lm[1].Value);
				frame.Location.Set(v, u);
			}

			return frame;
		}

		private static int parser(Match m, string c) => int.Parse(m.Groups[c].Value);

		public QuadCorner Quads => new QuadCorner(Location, Location.BY(X, 0), Location.BY(X, Y), Location.BY(0, Y));

		public XY Quad(QM i)
		{
			switch (i.Value)
			{	
				case 0:
					return new XY(Location);
				case 1:
					return Location.BY(X, 0);
				case 2:
					return Location.BY(X, Y);
				default:
					return Location.BY(0, Y);
			}
		}

		private XY RotationShift(QTM q)
		{
			switch (q.Value)
			{	
				case 0:
					return new XY(0, 0);
				case 1:
					return new XY(-Y, 0);
				case 2:
					return new XY(-X, -Y);
				case 3:
					return new XY(0, -X);
				case 4:
					return new XY(-X, 0);
				case 5:
					return new XY(-Y, -X);
				case 6:
					return new XY(0, -Y);
				default:
					return new XY(0, 0);
			}
		}

		public void Swap()
		{
			var a = X;
			X = Y;
			Y = a;
		}

		/// <summary>
		/// For odd rotary values the swap comes first, so RotationShift reads the swapped size; a
		/// 3x2 frame at (0,0) rotated by value 2 keeps its size and moves to (-3,-2).
		/// </summary>
		public void Rotate(QTM orientation)
		{
			if (orientation.IsOdd) Swap();
			Translate(RotationShift(orientation));
		}

		public XY GetVertex(QM i, QTM o) => Quad(o.GetEdge(i));
		public XY GetPin(QTM o) => Quad(o.V2C);

		public Frame Duplicate() => new Frame(Location.X, Location.Y, X, Y);
	}
}
