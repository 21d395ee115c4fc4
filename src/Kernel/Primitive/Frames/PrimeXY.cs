/*
 * Mutable pair of integer fields; operator ! returns a new pair with X and Y swapped.
 */
namespace Alpha_Build.Kernel.Primitive.Frames
{
	public class PrimeXY
	{
		public int Y;

		public int X;

		public PrimeXY(int x, int y)
		{
			X = x;
			Y = y;
		}

		public static PrimeXY operator !(PrimeXY a) => new PrimeXY(a.Y, a.X);
	}
}
