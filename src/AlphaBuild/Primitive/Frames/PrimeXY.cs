/*
 * Holds a mutable integer pair used as a frame size; the ! operator returns a new pair with X and
 * Y exchanged, and XYZ adds a Z value to XY.
 */
using Alpha_Build.AlphaBuild.Arrangement;
using Alpha_Build.AlphaBuild.Topology;

namespace Alpha_Build.AlphaBuild.Primitive.Frames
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

    public class XYZ : XY
    {
        public int Z;
        public XYZ(int x,int y, int z) : base(x,y) => Z = z;

        public override string ToString()=> $"XY {X} x {Y} x {Z} ";
    }
}
