/*
 * A story is a list of cell units on one level, built in a fixed order by its constructor. Units
 * are numbered and owned, their corners are entered into the grid, and adjacencies are found at
 * shared grid points. A breadth-first walk over common fuses from the first unit assigns anchor
 * orders. Units the walk misses are dropped, the rest are sorted by order, and the grid is shifted
 * so its keys are relative to Anchor.
 */
using Alpha_Build.AlphaBuild.Adaptor;
using Alpha_Build.AlphaBuild.Arrangement;
using Alpha_Build.AlphaBuild.Primitive;
using Alpha_Build.AlphaBuild.Primitive.Frames;
using Alpha_Build.AlphaBuild.Syntax;
using Alpha_Build.AlphaBuild.Targets;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alpha_Build.AlphaBuild.Topology
{
	public class Story : List<Instance_Unit>, IComparer<Instance_Unit>, IComparable<Story>
    {
        /// <summary>
        /// Widens each side by 2, so keys spanning X 0 to 5 give a margined frame from -2 with
        /// width 9.
        /// </summary>
        public static readonly int Margin = 2;
        public Grid Grid;
        public int Height;
        public Building Owner;
        public XY Anchor;
        /// <summary>
        /// Size is max minus min of the keys, so a single key gives zero size; after construction
        /// the keys are relative to Anchor.
        /// </summary>
        public Frame GetGridFrame()
        {
            List<XY> all_keys = Grid.Keys.ToList();
            XY min = new XY(all_keys.Min(i => i.X), all_keys.Min(i => i.Y));
            XY max = new XY(all_keys.Max(i => i.X), all_keys.Max(i => i.Y));
            return new Frame(min, max - (PrimeXY)min);
        }
        public Frame GetFrame()
        {
            Frame f = GetGridFrame();
            f.Translate(Anchor);
            return f;
        }
        public XY GetMin()
        {
            List<XY> all_keys = Grid.Keys.ToList();
            return new XY(all_keys.Min(i => i.X), all_keys.Min(i => i.Y));
        }
        public Frame GetMarginedFrame()
        {
            List<XY> all_keys = Grid.Keys.ToList();
            XY min = new XY(all_keys.Min(i => i.X)-Margin, all_keys.Min(i => i.Y)-Margin);
            XY max = new XY(all_keys.Max(i => i.X)+Margin, all_keys.Max(i => i.Y)+Margin);
            return new Frame(min, max - (PrimeXY)min);
        }
        readonly List<Adjacency> adjacencies = new List<Adjacency>();
        /// <summary>
        /// ToArray hands out a copy, so callers cannot change the stored, sorted list.
        /// </summary>
        public Adjacency[] Adjacencies => adjacencies.ToArray();
        public List<Rectangle3d> Shahows => this.Select(i => i.Bound.ToRectangle()).ToList();
        public Story(IEnumerable<Instance_Unit> items, XY anchor = null) : base(items)
        {
            for (int i = 0; i < this.Count; i++)
            {
                Instance_Unit unit = this[i];
                unit.Id = i;
                unit.Owner = this;
            }
            Grid = new Grid();
            FillGrid();
            // Add Adjacencies
            foreach (var item in Grid.Where(i => i.Value.Count > 1)) adjacencies.AddRange(Adjacency.FindAdjacencies(item.Value));
            adjacencies.Sort();
            JointTopology jointTopology = CreateCommonJointTopology();
            Queue<Instance_Unit> trimmingQ = new Queue<Instance_Unit>();
            // this[0] is read, so an empty item list throws; the first unit roots the walk with a
            // fresh AnchorFuse, and counting starts at 1.
            var first = this[0];
            jointTopology.Cleanup(first);
            trimmingQ.Enqueue(first);
            first.Anchor = new AnchorFuse();
            int order = 1;
            while (trimmingQ.Any())
            {
                Instance_Unit unit = trimmingQ.Dequeue();
                jointTopology.Cleanup(unit);
                foreach (var fuse in jointTopology[unit])
                {
                    // Internalize takes the next order and reports the neighbor to visit; on false
                    // the order is not consumed.
                    if (!fuse.Internalize(order, out var neighbor)) continue;
                    trimmingQ.Enqueue(neighbor);
                    order++;
                }
            }
            // Unreached units keep a null Anchor and are removed, so disconnected cells leave the
            // story.
            this.RemoveAll(i => i.Anchor == null);
            this.Sort(this);
            // GetMin runs before the shift, so by default the shifted grid's lowest X and Y become
            // 0.
            Anchor = anchor ?? GetMin();
            Grid.Translate(-Anchor);
        }
        /// <summary>
        /// Registers four joints per cell, one per corner QM 0 to 3, at that corner's grid key.
        /// </summary>
        void FillGrid()
            => this.ForEach(cell => {
                for (int i = 0; i < 4; i++)
                    Grid.Add(new Joint(cell, (QM)i), cell.Corners[(QM)i]);
            });
        /// <summary>
        /// At each grid point holding n joints, with n of 2 or more, every joint gets fuses to the
        /// n-1 others, filed under its owner.
        /// </summary>
        public JointTopology CreateAllJointTopology()
        {
            JointTopology t = new JointTopology(this.ToDictionary(i => i, i => new List<Fuse>()));
            foreach (var gridPoint in Grid.Values)
            {
                if (gridPoint.Count < 2) continue;
                List<Joint> joints = gridPoint.ToList();
                foreach (var vertex in joints)
                {
                    List<Joint> others = joints.ToList();
                    others.Remove(vertex);
                    t[vertex.Owner].AddRange(others.Select(i => new Fuse(vertex, i)));
                }
            }
            return t;
        }
        /// <summary>
        /// Same as CreateAllJointTopology, but keeps only fuses whose IsCommon is true.
        /// </summary>
        public JointTopology CreateCommonJointTopology()
        {
            JointTopology t = new JointTopology(this.ToDictionary(i => i, i => new List<Fuse>()));
            foreach (var gridPoint in Grid.Values)
            {
                if (gridPoint.Count < 2) continue;
                List<Joint> joints = gridPoint.ToList();
                foreach (var vertex in joints)
                {
                    List<Joint> others = joints.ToList();
                    others.Remove(vertex);
                    t[vertex.Owner].AddRange(
                        others.Select(i => new Fuse(vertex, i))
                        .Where(i => i.IsCommon()));
                }
            }
            return t;
        }
        public override string ToString()
            => $"Span [{Count}]";
        /// <summary>
        /// A null x or missing anchor gives -1, and a missing anchor on y compares as order -1.
        /// </summary>
        public int Compare(Instance_Unit x, Instance_Unit y) 
            => x?.Anchor?.Order.CompareTo(y?.Anchor?.Order ?? -1) ?? -1;
        public SyntaxTree ToSyntax() => new SyntaxTree(this);
        public int CompareTo(Story other) => this == other ? 0 : other == null ? 1 : Height.CompareTo(other.Height);
    }
}
