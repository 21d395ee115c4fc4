/*
 * Mutable integer grid point compared by value. Equals, GetHashCode and CompareTo read the current
 * X and Y, while Set and Translate change them in place, so an XY used as a dictionary key must be
 * re-added after it moves. The arithmetic operators and BY return new instances.
 */
using System;
using System.Text.RegularExpressions;

namespace Alpha_Build.Kernel.Primitive.Frames
{
	public class XY : PrimeXY, IEquatable<XY>, IComparable<XY>
	{
		public static readonly XY Zero = new XY(0, 0);

		private static readonly Regex LocParser = new Regex(@"(?<=[\(,])-?\d+");

		public XY Duplicate() => new XY(this);


		public XY(int x, int y) : base(x, y)
		{ }

		public bool Equals(XY other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			return Y == other.Y && X == other.X;
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Requires the exact runtime type, so an XY never equals a derived-type instance with
			// the same numbers.
			if (obj.GetType() != GetType()) return false;
			return Equals((XY) obj);
		}

		public override int GetHashCode() => (Y << 16) | X;
		public int GetHashCode(XY obj) => GetHashCode();

		public XY(PrimeXY a) : base(a.X, a.Y)
		{ }

		public XY BY(int x, int y) => this + new XY(x, y);

		public override string ToString() => $"({X},{Y})";

		public static XY operator +(XY a, PrimeXY b) => new XY(a.X + b.X, a.Y + b.Y);
		public static XY operator -(XY a, PrimeXY b) => new XY(a.X - b.X, a.Y - b.Y);
		public static XY operator *(XY a, PrimeXY b) => new XY(a.X * b.X, a.Y * b.Y);
		public static XY operator *(XY a, int m) => new XY(a.X * m, a.Y * m);
		public static XY operator -(XY a) => new XY(-a.X, -a.Y);

		public void Set(PrimeXY xy)
		{
			X = xy.X;
			Y = xy.Y;
		}

		public void Set(int x, int y)
		{
			X = x;
			Y = y;
		}

		public virtual void Translate(XY xy)
		{
			X += xy.X;
			Y += xy.Y;
		}

		/// <summary>
		/// Orders by Y first, then X; a null other sorts before this one.
		/// </summary>
		public int CompareTo(XY other)
		{
			if (ReferenceEquals(this, other)) return 0;
			if (ReferenceEquals(null, other)) return 1;
			var yComparison = Y.CompareTo(other.Y);
			if (yComparison != 0) return yComparison;
			return X.CompareTo(other.X);
		}

		/// <summary>
		/// Takes the first two integers that follow "(" or ","; "(4,-2)" gives (4,-2), and fewer
		/// than two numbers gives null.
		/// </summary>
		public static XY Parse(string s)
		{
			var lm = LocParser.Matches(s);
			if (lm.Count < 2)
				return null;
			var v = int.Parse(lm[0].Value);
			var u = int.Parse(lm[1].Value);
			return new XY(v, u);
		}
	}
}
