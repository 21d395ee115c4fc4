/*
 * Encodes eight placements of a rectangular unit: four quarter rotations, each with or without a
 * mirror, packed as Value = Rotary | 4 when flipped. The QM helpers convert corner and edge
 * indices between a macro panel and a unit under that placement. QuadCorner holds four shared XY
 * corners that a QTM can reorder and that can be moved in place.
 */
using System.Linq;
using Alpha_Build.AlphaBuild.Adaptor;
using Alpha_Build.AlphaBuild.Primitive.Frames;
using Rhino.Geometry;
using Vector3d = Rhino.Geometry.Vector3d;

namespace Alpha_Build.AlphaBuild.Primitive
{
    public struct QTM
    {
        public static readonly XY[] Quads =
       {
      new XY(0, 0),
      new XY(1, 0),
      new XY(1, 1),
      new XY(0, 1)
   };

        /// <summary>
        /// Ordered so that the index equals Value, which the int cast relies on.
        /// </summary>
        private static readonly QTM[] QArray =
        {
         new QTM((QM)0, false),
         new QTM((QM)1, false),
         new QTM((QM)2, false),
         new QTM((QM)3, false),

         new QTM((QM)0, true),
         new QTM((QM)1, true),
         new QTM((QM)2, true),
         new QTM((QM)3, true)
      };

        public static readonly QTM[] Collection = new[] { false, true }
           .SelectMany(b => QM.Collection.Select(q => new QTM(q, b)))
           .ToArray();

        /// <summary>
        /// Depends only on baseframe: the corners are the unit square scaled by the frame size,
        /// then shifted by its Location.
        /// </summary>
        public QuadCorner Corners(Frame baseframe)
        {
            var c = new QuadCorner(Quads
               .Select(i => i * (PrimeXY)baseframe).ToArray());

            c.Translate(baseframe.Location);

            return c;
        }

        /// <summary>
        /// Odd rotations swap the size, and flipped values map to the corner one step on (4 to 1, 7
        /// to 0). Example: Value 5 with size 3x5 uses size 5x3 and Quads[2] = (1,1) scaled by it.
        /// </summary>
        public XY Transpose(PrimeXY size)
        {
            if (IsOdd) size = new XY(size.Y, size.X);

            var i =
               GetHashCode() switch
               {
                  0 => 0,
                  1 => 1,
                  2 => 2,
                  3 => 3,
                  4 => 1,
                  5 => 2,
                  6 => 3,
                  7 => 0
               };

            return Quads[i] * size;
        }

        /// <summary>
        /// Equal to Value, which is what Transpose switches on.
        /// </summary>
        public override int GetHashCode() => (int)Rotary | (Flip ? 0b100 : 0);

        public bool Flip { get; }

        public QM Rotary { get; }

        public QTM(QM rotary, bool flip)
        {
            Rotary = rotary;
            Flip = flip;
        }

        public static QTM Undefined => new QTM();

        public bool IsOdd => Rotary.Value % 2 == 1;

        public override string ToString() => $"QM.{Rotary}" + (Flip ? "#" : " ");

        public int Value => Rotary.Value | (Flip ? 0b100 : 0);
        public ushort Code => (ushort)Value;

        /// <summary>
        /// Wraps into 0 to 7 first, negatives included: (QTM)(-3) gives -3 % 8 = -3, plus 8 = 5,
        /// which is Rotary 1 flipped.
        /// </summary>
        public static explicit operator QTM(int rotary)
        {
            var rot = rotary % 8;
            if (rot < 0)
                rot += 8;
            return QArray[rot];
        }

        /// <summary>
        /// Gets Unit's local Qtm of given Topological Qm, relative to the Macro Panel
        /// </summary>
        public QM GetVertexQ(QM corner) =>
           Flip ? Rotary - corner + (QM)1 : corner - Rotary;

        /// <summary>
        /// Flipping reverses the direction of counting, so the edge is subtracted from the rotation
        /// rather than the rotation from the edge.
        /// </summary>
        public QM GetPanelQ(QM edge) =>
           Flip ? Rotary - edge : edge - Rotary;

        /// <summary>
        /// Gets Unit's local Q of given Topological 'proxy Qm' relative to the Unit May be roation
        /// </summary>
        public QM GetInstanceQ(QM proxyQm) =>
           Flip ? -(proxyQm + Rotary) : proxyQm + Rotary;

        /// <summary>
        /// Same formula as GetInstanceQ with no proxy offset.
        /// </summary>
        public QM GetInstancePin() => Flip ? -Rotary : Rotary;
    }

    public class QuadCorner
    {
        public XY A { get; }
        public XY B { get; }
        public XY C { get; }
        public XY D { get; }

        /// <summary>
        /// Any index other than 0 to 2 gives D.
        /// </summary>
        public XY this[QM index] => index.Value switch
        {
           0 => A,
           1 => B,
           2 => C,
           _ => D
        };

        public QuadCorner(XY a, XY b, XY c, XY d)
        {
            A = a;
            B = b;
            C = c;
            D = d;
        }

        /// <summary>
        /// Takes the first four elements; a shorter array throws.
        /// </summary>
        public QuadCorner(XY[] s)
        {
            A = s[0];
            B = s[1];
            C = s[2];
            D = s[3];
        }

        /// <summary>
        /// Moves the stored XY objects themselves, so anything sharing them, such as a frame's
        /// Location, moves too.
        /// </summary>
        public void Translate(XY zeroPoint)
        {
            foreach (var a in ToArray())
                a.Translate(zeroPoint);
        }

        public XY[] ToArray() => new[] { A, B, C, D };

        public Point3d[] ToPoints() => new[]
        {
      A.ToPoint(),
      B.ToPoint(),
      C.ToPoint(),
      D.ToPoint()
   };

        public Vector3d[] ToVectors() => new[]
        {
      A.ToVector(),
      B.ToVector(),
      C.ToVector(),
      D.ToVector()
   };

        public Vector3d[] ToScaledVectors(double scale) => new[]
        {
      A.ToVector() * scale,
      B.ToVector() * scale,
      C.ToVector() * scale,
      D.ToVector() * scale
   };

        /// <summary>
        /// Scales by the reciprocal of the building's GlobalScope.
        /// </summary>
        public Vector3d[] ToScaledVectors() => ToScaledVectors(1 / Arrangement.Building.GlobalScope);

        /// <summary>
        /// Corner i of the result is a copy of this corner at q.GetInstanceQ(i).
        /// </summary>
        public QuadCorner Cycled(QTM q) => new QuadCorner(QM.Collection
           .Select(i => new XY(this[q.GetInstanceQ(i)])).ToArray()
        );

        /// <summary>
        /// The offset is measured from this quad's own A, not the cycled one. Example: with A at
        /// (2,2) and zeroNode (0,0), every reordered corner shifts by (-2,-2).
        /// </summary>
        public QuadCorner Transfomed(QTM q, XY zeroNode)
        {
            var trans = Cycled(q);
            var delta = zeroNode - this[(QM)0];
            trans.Translate(delta);
            return trans;
        }

        /// <summary>
        /// Copies values into the existing objects instead of replacing them, so outside references
        /// to A to D stay in step.
        /// </summary>
        private void SetBy(QuadCorner other)
        {
            A.Set(other.A);
            B.Set(other.B);
            C.Set(other.C);
            D.Set(other.D);
        }

        /// <summary>
        /// Returns a new set on each call: unit diagonals pointing inward from each corner of a
        /// rectangle ordered like Frame.Quads.
        /// </summary>
        public static QuadCorner ShrinkVectors => new QuadCorner(new XY(1, 1), new XY(-1, 1),
           new XY(-1, -1), new XY(1, -1));

        public void Cycle(QTM q) => SetBy(Cycled(q));

        public void Transform(QTM q, XY zeronode) => SetBy(Transfomed(q, zeronode));
    }
}
