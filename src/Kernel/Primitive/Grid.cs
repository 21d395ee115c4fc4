using System.Collections.Generic;
using System.Linq;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Kernel.Targets;
using Grasshopper;
using Grasshopper.Kernel.Data;

namespace Alpha_Build.Kernel.Primitive
{
	/// <summary>
	/// Joints keyed by integer grid point; each key owns one GridPoint set.
	/// </summary>
	public class Grid : Dictionary<XY, GridPoint>
	{
		public List<Joint> this[int x, int y]
			=> this[new XY(x,y)].ToList();

		public DataTree<Joint> ToTree(int level)
		{
			var tree = new DataTree<Joint>();
			foreach (var pair in this)
			{
				var key = pair.Key.ToPath(level);
				tree.AddRange(pair.Value, key);
			}
			return tree;
		}

		/// <summary>
		/// Returns false only when the joint is already in the set at that point.
		/// </summary>
		public bool Add(Joint data, XY p)
		{
			if (ContainsKey(p)) return this[p].Add(data);
			var newPoint = new GridPoint(p);
			newPoint.Add(data);
			Add(p, newPoint);
			return true;
		}

		/// <summary>
		/// Keys are mutable XY objects whose hash changes when moved, so the dictionary is emptied
		/// and refilled after each shift.
		/// </summary>
		public void Translate(XY anchor)
		{
			var pairs = this.ToList();
			Clear();
			foreach (var pair in pairs)
			{
				// Shifts the key in place; any other holder of this XY object sees the move. The
				// point's own copy of its key moves with it.
				pair.Key.Translate(anchor);
				pair.Value.Key.Translate(anchor);
				base.Add(pair.Key, pair.Value);
			}
		}
	}
}
