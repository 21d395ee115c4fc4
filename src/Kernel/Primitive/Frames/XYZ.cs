/*
 * Integer 3D point extending the XY base with a public Z field; ToString prints all three
 * coordinates.
 */
using System.Windows;

namespace Alpha_Build.Kernel.Primitive.Frames
{
    public class XYZ : XY
    {
        /// <summary>
        /// Store the Z Coordinate
        /// </summary>
        public int Z;

        public XYZ(int x, int y, int z) :
            base(x, y)
        {
            Z = z;
        }

        public override string ToString()
        {
            return string.Format("XY {0} x {1} x {2} ", X, Y, Z);
        }
    }
}
