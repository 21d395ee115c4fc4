/*
 * Adds an integer Z extent to the two-dimensional Frame, and includes it in the text form.
 */
namespace Alpha_Build.AlphaBuild.Primitive.Frames
{
    public class Frame3d:Frame
    {
        public int Z;
        public Frame3d(int x,int y, int z):base(x,y)=> Z = z;
        public override string ToString() => $"Frame {X} x {Y} x {Z} ";
    }
}
