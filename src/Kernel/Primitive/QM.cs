/*
 * Integer kept in 0–3 and shown as A to D; the constructor and every operator wrap modulo 4, so
 * QM(-1) is D and C + D is B.
 */
using System;

namespace Alpha_Build.Kernel.Primitive
{
	public struct QM
	{
		public static readonly QM A = new QM(0),
			B = new QM(1),
			C = new QM(2),
			D = new QM(3);

		public static readonly QM[] Collection = {A, B, C, D};

		public enum Correlation
		{
			Overlap, Adjacent, Infront
		}

		public QM(int value)
		{
			Value = value % 4;
			// C# % keeps the dividend's sign, so -5 % 4 is -1, which this step lifts to 3.
			if (Value < 0) Value += 4;
		}

		public override string ToString()
		{
			switch (Value)
			{	
				case 0:
					return "A";
				case 1:
					return "B";
				case 2:
					return "C";
				case 3:
					return "D";
				default:
					return "Error";
			}
		}

		public int Value { get; }

		public static implicit operator int(QM d) => d.Value;
		public static implicit operator QM(int b) => new QM(b);

		public static QM operator +(QM a, QM b) => new QM(a.Value + b.Value);
		public static QM operator -(QM a, int b) => new QM(a.Value - b);
		public static QM operator -(QM a, QM b) => new QM(a.Value - b.Value);
		public static QM operator -(QM a) => new QM(-a.Value);
		public static QM operator !(QM a) => new QM(a.Value + 2);
		
		/// <summary>
		/// The difference is wrapped first, so d is 0 to 3: 0 is Overlap, 2 Infront, 1 or 3
		/// Adjacent; A / 3 wraps -3 to 1 and gives Adjacent.
		/// </summary>
		public static Correlation operator /(QM a, int b)
		{
			var d = Math.Abs((int) (a - b));
			switch (d)
			{
				case 0: return Correlation.Overlap;
				case 2: return Correlation.Infront;
				default:
					return Correlation.Adjacent;
			}
		}
	}
}
