/*
 * Pairs a QM rotary with a flip flag as a value 0–7, rotary in the low two bits and flip in bit 2;
 * Collection and QArray both list the eight in value order. The C02V and V02C tables, indexed by
 * that value, feed the corner, vertex, panel and edge mappings, which add the index when unflipped
 * and subtract it when flipped.
 */
using Alpha_Build.Kernel.Primitive.Frames;
using System.Linq;

namespace Alpha_Build.Kernel.Primitive
{
	public struct QTM
	{
		public bool Flip { get; }
		public QM Rotary { get; }

		public QuadCorner Corners(Frame baseframe)
		{
			// Multiplying the static Quads yields new XY objects, so the translation leaves Quads
			// unchanged.
			var corners = new QuadCorner(Quads.Select(i => i * baseframe).ToArray());
			corners.Translate(baseframe.Location);
			return corners;
		}

		/// <summary>
		/// Rotary B unflipped with a 3x2 size: the size becomes 2x3, V02C picks corner 1, and (1,0)
		/// scaled gives (2,0).
		/// </summary>
		public XY Transpose(PrimeXY size)
		{
			if (IsOdd) size = new XY(size.Y, size.X);
			var vertex = V02C[GetHashCode()];
			return Quads[vertex] * size;
		}

		public override int GetHashCode() => Rotary | (Flip ? 0b100 : 0);

		public static readonly XY[] Quads = {
			new XY(0, 0),
			new XY(1, 0),
			new XY(1, 1),
			new XY(0, 1),
		};

		private static readonly QTM[] QArray =
		{
			new QTM(QM.A, false),
			new QTM(QM.B, false),
			new QTM(QM.C, false),
			new QTM(QM.D, false),
			new QTM(QM.A, true),
			new QTM(QM.B, true),
			new QTM(QM.C, true),
			new QTM(QM.D, true)
		};

		public static readonly QM[] C02V = {0, 3, 2, 1, 1, 2, 3, 0};
		public static readonly QM[] V02C = {0, 1, 2, 3, 1, 2, 3, 0};

		public static readonly QTM[] Collection = 
			new[]{false, true}.SelectMany(
				(b) => QM.Collection.Select(q => new QTM(q, b))).ToArray();

		public static QTM Undefined => default(QTM);

		public QTM(QM rotary, bool flip)
		{
			Rotary = rotary;
			Flip = flip;
		}

		/// <summary>
		/// Higher bits only count as a flip test, so 9 gives rotary B flipped; the explicit int
		/// cast instead wraps modulo 8, giving B unflipped.
		/// </summary>
		public QTM(int value)
		{
			Rotary = value & 0b011;
			Flip = value > 3;
		}


		public static implicit operator int(QTM d) => d.Value;

		public bool IsOdd => Rotary.Value % 2 == 1;

		public override string ToString() => $"Q.{Rotary}" + (Flip ? "#" : " ");

		public int Value => Rotary.Value | (Flip ? 0b100 : 0);
		public QM C2V => C02V[Value];
		public QM V2C => V02C[Value];

		public static explicit operator QTM(int rotary)
		{
			var z = rotary % 8;
			if (z < 0) z += 8;
			return QArray[z];
		}

		public QM GetVertexQ(QM corner) => Flip ? C2V - corner : C2V + corner;

		public QM GetCorner(QM vertex) => Flip ? V2C - vertex : V2C + vertex;

		public QM GetPanelQ(QM edge) => Flip ? Rotary - edge : edge - Rotary;

		public QM GetEdge(QM panel) => Flip ? Rotary - panel : panel + Rotary;
	}
}
