/*
 * Models an integer rectangle whose size X, Y comes from PrimeXY and whose origin is a mutable
 * Location, and lays such rectangles against one another. Octon indices name eight anchor points
 * around a frame. The indexer reads one of those points from an already placed frame, and Place
 * subtracts Delta so this frame's matching point lands on it. Parse rebuilds a frame from text,
 * and Rotate, Swap, Locate and Translate change size or position in place.
 */
using System.Text.RegularExpressions;
using Rhino.Geometry;

namespace Alpha_Build.AlphaBuild.Primitive.Frames
{
    public class Frame : PrimeXY
    {
        public Frame(int x, int y) : base(x, y)
        {
            Location = new XY(0, 0);
        }

        public Frame(int lx, int ly, int x, int y) : base(x, y)
        {
            Location = new XY(lx, ly);
        }

        public Frame(XY location, XY size) : base(size.X, size.Y)
        {
            Location = location;
        }

        /// <summary>
        /// Offset from this frame's origin to the point that must meet the neighbour. The side is
        /// stepped back by one when Alternate is set, the opposite step to the indexer's.
        /// </summary>
        private XY Delta(Octon datum)
        {
            var jux = datum.Side;
            if (datum.Alternate) jux = (QM)((int)jux - 1);
            return jux.Value switch
            {
                0 => new XY(0, Y),
                1 => new XY(0, 0),
                2 => new XY(X, 0),
                _ => new XY(X, Y)
            };
        }

        /// <summary>
        /// Example: with Side 1 and Alternate true, a[datum] is a.Location + (a.X, a.Y) and Delta
        /// is (0, Y). This frame's (0, Y) corner then coincides with a's (X, Y) corner.
        /// </summary>
        public void Place(Frame a, Octon datum)
        {
            Location.Set(a[datum] - Delta(datum));
        }

        public void Place()
        {
            Location.Set(0, 0);
        }

        /// <summary>
        /// Side steps forward by one when Alternate is set. Indices 0 to 3 give (0,0), (X,0), (X,Y)
        /// and (0,Y) offset by Location, and any other value falls back to Location itself.
        /// </summary>
        public XY this[Octon index]
        {
            get
            {
                var jux = index.Side;
                if (index.Alternate) jux = (QM)((int)jux + 1);
                var pos = Location;
                return pos + (jux.Value switch
                {
                    0 => new XY(0, 0),
                    1 => new XY(X, 0),
                    2 => new XY(X, Y),
                    3 => new XY(0, Y),
                    _ => new XY(0, 0)
                });
            }
        }

        /// <summary>
        /// Get-only, but the XY object is changed in place by Set and Translate, so every holder of
        /// this reference sees the move.
        /// </summary>
        public XY Location { get; }

        public override string ToString() => $"Holder {X}x{Y} {Location}";

        private static readonly Regex SizeParser = new Regex(@"(?<x>\d+)x(?<y>\d+)");
        private static readonly Regex LocParser = new Regex(@"(?<=[\(,])-?\d+");

        private static int parser(Match m, string c) => int.Parse(m.Groups[c].Value);

        /// <summary>
        /// The first 'NxM' gives the size, and the first two integers directly after '(' or ','
        /// give the location, so '3x4 (5,-2)' yields a 3x4 frame at (5,-2). Returns null without a
        /// size match, and keeps (0,0) when fewer than two location numbers are found.
        /// </summary>
        public static Frame Parse(string s)

        {
            var M = SizeParser.Match(s);
            if (!M.Success)
                return null;

            var Target = new Frame(parser(M, "x"), parser(M, "y"));

            var N = LocParser.Matches(s);
            if (N.Count >= 2)
            {
                var x = int.Parse(N[0].Value);
                var y = int.Parse(N[1].Value);
                Target.Location.Set(x, y);
            }
            return Target;
        }

        public void Locate(XY XY)
        {
            if (XY != null)
                Location.Set(XY);
        }

        public void Translate(XY XY)
        {
            if (XY != null)
                Location.Translate(XY);
        }

        /// <summary>
        /// Corner A is the Location object itself, so moving A moves this frame; Quad((QM)0)
        /// returns a copy instead.
        /// </summary>
        public QuadCorner Quads => new QuadCorner(Location,
           Location.BY(X, 0),
           Location.BY(X, Y),
           Location.BY(0, Y));

        public XY Quad(QM i) => i.Value switch
        {
            0 => new XY(Location),
            1 => Location.BY(X, 0),
            2 => Location.BY(X, Y),
            _ => Location.BY(0, Y)
        };

        /// <summary>
        /// Keyed by QTM.Value, which is Rotary plus 4 when flipped. The offsets use X and Y after
        /// any swap.
        /// </summary>
        private XY RotationShift(QTM q) => q.Value switch
        {
            0 => new XY(0, 0),
            1 => new XY(-Y, 0),
            2 => new XY(-X, -Y),
            3 => new XY(0, -X),
            4 => new XY(-X, 0),
            5 => new XY(-Y, -X),
            6 => new XY(0, -Y),
            _ => new XY(0, 0)
        };

        public void Swap()
        {
            var t = X;
            X = Y;
            Y = t;
        }

        /// <summary>
        /// Swaps first, so the offset from RotationShift uses the rotated size.
        /// </summary>
        public void Rotate(QTM orientation)
        {
            // Example: a 3x5 frame at (0,0) rotated by Rotary 1 becomes 5x3, then moves by (-Y, 0)
            // = (-3, 0).
            if (orientation.IsOdd) Swap();
            Translate(RotationShift(orientation));
        }

        public XY GetVertex(QM i, QTM o) => Quad(o.GetInstanceQ(i));
        public XY GetPin(QTM o) => Quad(o.GetInstancePin());
    }

    public class NamedXy : XY
    {
        public string Name;
        /// <summary>
        /// Builds an unplaced frame at (0,0); vertical swaps the sides, so 3x5 becomes 5x3.
        /// </summary>
        public Frame GetHolder(bool vertical) => vertical ? new Frame(Y, X) : new Frame(X, Y);
        public NamedXy(int x, int y, string name) : base(x, y) => Name = name;
        public override string ToString() => $"{Name} {X}x{Y}";
    }
}
