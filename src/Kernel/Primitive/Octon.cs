/*
 * Packs a QM side and an alternate flag into side·2 + alternate, so side C alternate is 5. Corner
 * adds the flag to the side, Pair toggles the flag, and Match takes the opposite side with the
 * flag toggled.
 */
using System.Windows;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace Alpha_Build.Kernel.Primitive
{
	public struct Octon
	{
		public QM Side;
		public bool Alternate;

		public int Value => (Alternate ? 1 : 0) | (Side.Value << 1);

		public QM Corner => Side + (Alternate ? 1 : 0);

		public Octon Pair => new Octon(Side, !Alternate);
		public Octon Match => new Octon(Side + 2, !Alternate);

		public Octon(QM side, bool alternate)
		{
			Side = side;
			Alternate = alternate;
		}

		public Octon(int value)
		{
			Side = ((value & 0b110) >> 1);
			Alternate = (value & 0b001) == 1;
		}

		public override string ToString() => Side + (Alternate ? "!" : " ");

		public static implicit operator int(Octon d) => d.Value;

		public static implicit operator Octon(int b) => new Octon(b);
	}
}
