/*
 * An integer point in frame coordinates. Adding or subtracting a Frame offsets it component-wise
 * and returns a new PIN, leaving the operands unchanged.
 */
namespace Alpha_Build.AlphaBuild.Primitive.Frames
{
    public class PIN:Frame
    {
        public PIN(int x,int y):base(x,y) { }

        public static PIN operator + (PIN a,Frame b)=>new PIN(a.X+b.X,a.Y+b.Y);
        public static PIN operator -(PIN a, Frame b) => new PIN(a.X - b.X, a.Y - b.Y);
        public override string ToString() => $"({X},{Y})";
    }
}
