/*
 * Groups joints by grid position. Each GridPoint is a sorted set of joints with its own copy of
 * the position. Grid maps positions to these points, exports them as a Grasshopper data tree and
 * shifts all positions at once.
 */
using System.Collections.Generic;
using System.Linq;
using Alpha_Build.AlphaBuild.Adaptor;
using Alpha_Build.AlphaBuild.Primitive.Frames;
using Alpha_Build.AlphaBuild.Targets;
using Grasshopper;
using Rhino.Geometry;

namespace Alpha_Build.AlphaBuild.Primitive
{
    public class GridPoint : SortedSet<Joint>
    {
        public XY Key;

        public GridPoint(XY xy)
        {
            Key = new XY(xy);
        }
    }

    public class Grid : Dictionary<XY, GridPoint>
    {
        public List<Joint> this[int x, int y] => this[new XY(x, y)].ToList();

        public DataTree<Joint> ToTree(int level)
        {
            var t = new DataTree<Joint>();
            foreach (var kv in this)
                t.AddRange(kv.Value, kv.Key.ToPath(level));
            return t;
        }

        /// <summary>
        /// Returns false when the joint is already at p. A new point stores p itself as the
        /// dictionary key but a copy as its Key, so Translate must move both.
        /// </summary>
        public bool Add(Joint data, XY p)
        {
            if (ContainsKey(p))
                return this[p].Add(data);

            var pt = new GridPoint(p);
            pt.Add(data);
            Add(p, pt);
            return true;
        }

        /// <summary>
        /// Keys are mutable XY objects whose hash changes when moved, so the dictionary is emptied
        /// and refilled after the shift.
        /// </summary>
        public void Translate(XY anchor)
        {
            var pairs = this.ToList();
            Clear();
            foreach (var kv in pairs)
            {
                kv.Key.Translate(anchor);
                kv.Value.Key.Translate(anchor);
                Add(kv.Key, kv.Value);
            }
        }
    }
}
