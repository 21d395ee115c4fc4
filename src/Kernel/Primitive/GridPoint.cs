/*
 * Sorted set of joints at one grid position, holding its own copy of the key.
 */
using System.Collections.Generic;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Kernel.Targets;

namespace Alpha_Build.Kernel.Primitive
{
	public class GridPoint : SortedSet<Joint>
	{
		public XY Key;
		public GridPoint(XY xy) => Key = new XY(xy);
	}
}
