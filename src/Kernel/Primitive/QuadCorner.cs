/*
 * Holds four XY corner references A to D, indexed by QM. Translate, Cycle and Transform change
 * those XY objects in place, so every holder of them sees the move. Cycled and Transfomed return
 * new corners built from copies.
 */
using System.Linq;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using Alpha_Build.Kernel.Primitive.Frames;

namespace Alpha_Build.Kernel.Primitive
{
	public class QuadCorner
	{
		public XY A { get; }
		public XY B { get; }
		public XY C { get; }
		public XY D { get; }

		public XY this[QM index]
		{
			get
			{
				switch (index.Value)
				{
					case 0:
						return A;
					case 1:
						return B;
					case 2:
						return C;
					default:
						return D;
				}
			}
		}

		public QuadCorner(XY a, XY b, XY c, XY d)
		{
			A = a;
			B = b;
			C = c;
			D = d;
		}

		public QuadCorner(XY[] s)
		{
			A = s[0];
			B = s[1];
			C = s[2];
			D = s[3];
		}

		public void Translate(XY zeroPoint)
		{
			foreach (var i in ToArray())
				i.Translate(zeroPoint);
		}

		public XY[] ToArray() => new XY[]
		{
			A, B, C, D
		};

		public Point3d[] ToPoints() => new Point3d[]
		{
			A.ToPoint(), B.ToPoint(), C.ToPoint(), D.ToPoint()
		};
		public Vector3d[] ToVectors() => new Vector3d[]
		{
			A.ToVector(), B.ToVector(), C.ToVector(), D.ToVector()
		};

		public Vector3d[] ToScaledVectors(double scale) => new []
		{
			A.ToVector() * scale, B.ToVector()*scale, C.ToVector()*scale, D.ToVector()*scale
		};

		/// <summary>
		/// ToVector multiplies by GlobalScope, so scaling by its inverse gives components equal to
		/// the grid numbers.
		/// </summary>
		public Vector3d[] ToScaledVectors() => ToScaledVectors(1 / AlphaManager.GlobalScope);

		/// <summary>
		/// Reorders corners so that slot i takes a copy of the corner the orientation maps it to.
		/// </summary>
		public QuadCorner Cycled(QTM q) => new QuadCorner(
			QM.Collection.Select(i => this[q.GetCorner(i)].Duplicate()).ToArray());

		/// <summary>
		/// The shift is measured from this quad's own corner A before cycling, so the result moves
		/// by zeroNode minus that original A.
		/// </summary>
		public QuadCorner Transfomed(QTM q, XY zeroNode)
		{
			var at = Cycled(q);
			var vBias = zeroNode - this[0];
			at.Translate(vBias);
			return at;
		}

		private void SetBy(QuadCorner other)
		{
			A.Set(other.A);
			B.Set(other.B);
			C.Set(other.C);
			D.Set(other.D);
		}

		/// <summary>
		/// Unit diagonals pointing inward from each corner of a quad laid out as in Frame.Quad;
		/// each read builds a new instance.
		/// </summary>
		public static QuadCorner ShrinkVectors =>
			new QuadCorner(new XY(1, 1), new XY(-1, 1), new XY(-1, -1), new XY(1, -1));
		
		/// <summary>
		/// The result is built from copies before SetBy writes it, so overwriting A cannot corrupt
		/// the later reads of B to D.
		/// </summary>
		public void Cycle(QTM q) => SetBy(Cycled(q));

		public void Transform(QTM q, XY zeronode) => SetBy(Transfomed(q, zeronode));
	}
}
