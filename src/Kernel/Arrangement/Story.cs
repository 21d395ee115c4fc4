/*
 * Story is a list of placed units forming one storey, built either from a syntax tree or from
 * existing units. Each unit's four corners go into a point grid, and points shared by several
 * joints give the storey's adjacencies. The unit-list constructor walks common joints
 * breadth-first from the first unit, numbering fuses in the order units are reached, drops
 * unreached units, sorts the rest by that order and shifts the grid so the anchor sits at its
 * origin. ToSyntax turns the storey back into a syntax tree keyed by its prototypes.
 */
using Alpha_Build.Kernel.Syntax;
using Alpha_Build.Kernel.Targets;
using Alpha_Build.Kernel.Topology;
using System;
using System.Collections.Generic;
using System.Linq;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;

namespace Alpha_Build.Kernel.Arrangement
{
    public class Story : List<Instance_Unit>, IComparer<Instance_Unit>,IComparable<Story>
    {

        /// <summary>
        /// GetMarginedFrame widens the grid frame by this amount on every side, so width and height
        /// each grow by twice it.
        /// </summary>
        public static readonly int Margin = 2; // Grid Surraunding Margin.

        /// <summary>
        /// In the syntax constructor this follows the syntax proxy table's order, so a cell's proxy
        /// index selects its prototype; otherwise it holds the distinct prototypes sorted by name.
        /// </summary>
        public readonly List<Prototype> DefTable;

        /// <summary>
        /// Maps corner points to the joints lying there; a point with more than one joint is where
        /// units touch. ConstructGrid rebuilds it from scratch.
        /// </summary>
        public Alpha_Build.Kernel.Primitive.Grid Grid;

        // Maximum Height (in Story Units) this Span can go.
        public int Height;

        public Building Owner;



        public Alpha_Build.Kernel.Topology.Adjacency[] Adjacencies
        {
            // Returns a new array each call, so callers cannot change the internal list.
            get { return _adjacencies.ToArray(); }
        }
        private readonly List<Alpha_Build.Kernel.Topology.Adjacency> _adjacencies = new List<Alpha_Build.Kernel.Topology.Adjacency>();

        public Alpha_Build.Kernel.Primitive.Frames.XY Anchor = new Alpha_Build.Kernel.Primitive.Frames.XY(0, 0);

        public List<Rhino.Geometry.Rectangle3d> Shahows
        {
            get { return this.Select(i => i.Bound.ToRectangle()).ToList(); }
        }

        public int CompareTo(Story other)
        {
            if (ReferenceEquals(this, other)) return 0;
            if (other is null) return 1;
            return Height.CompareTo(other.Height);
        }

        public int Compare(Instance_Unit x, Instance_Unit y)
        {
            // Orders by fuse order; a null unit or missing fuse on x gives -1, and a missing fuse
            // on y counts as order -1, so x with order 3 against a fuseless y compares 3 with -1.
            return x?.Fuse?.Order.CompareTo(y?.Fuse?.Order ?? -1) ?? -1;
        }

        #region --- Initializers ---
        public Story(SyntaxTree syntax)
        {
            DefTable = syntax.ProxyTable.Select(i => AlphaManager.Of(i.Name)).ToList();
            // Units are appended while the syntax is enumerated, so CreateUnit can index units
            // built from earlier cells.
            AddRange(syntax.Select(CreateUnit));
            ConstructGrid();

            foreach (var group in Grid.Where(i=>i.Value.Count>1))
                _adjacencies.AddRange(Adjacency.FindAdjacencies(group.Value));

            _adjacencies.Sort();

        }

        public Story(IEnumerable<Instance_Unit> items, Alpha_Build.Kernel.Primitive.Frames.XY anchor = null) : base( items)
        {
            for (int index = 0; index < Count; index++)
            {
                var unit = this[index];
                // Ids are reset to list positions, so incoming ids are discarded.
                unit.Id = index;
                unit.Owner = this;
            }

            DefTable = this.Select(i => i.Proxy).Distinct().ToList();
            DefTable.Sort();

            ConstructGrid();

            foreach (var group in Grid.Where(i => i.Value.Count > 1))
                _adjacencies.AddRange(Adjacency.FindAdjacencies(group.Value));



            _adjacencies.Sort();

            // Only fuses that pass IsCommon are followed while ordering the units.
            var jointTopology = CreateCommonJointTopology();



            var queue =  new Queue<Instance_Unit>();

            var focal = this[0];
            // The first unit is the root of the walk; it gets an anchor fuse so it is not treated
            // as unreached, and numbering of the others starts at 1.
            focal.Fuse = new AnchorFuse();
            jointTopology.Cleanup(focal);
            queue.Enqueue(focal);
            int order = 1;
            while (queue.Any())
            {
                focal = queue.Dequeue();
                jointTopology.Cleanup(focal);
                foreach (var adjacencyFuse in jointTopology[focal])
                {
                    // Internalize reports a neighbour when it accepts this fuse; only then is the
                    // neighbour queued and the counter advanced, so orders count reached units.
                    if (adjacencyFuse.Internalize(order, out var neighbor))
                    {
                        queue.Enqueue(neighbor);
                        order++;
                    }

                }
            }

            // Units never reached from the root still have no fuse and are dropped from the
            // storey, with their prototypes, grid corners and adjacencies.
            RemoveAll(i => i.Fuse == null);
            DefTable.RemoveAll(p => !this.Any(i => i.Proxy == p));
            ConstructGrid();
            _adjacencies.RemoveAll(i => !Contains(i.Connection.A.Owner));
            // After sorting by fuse order the first unit's fuse is cleared.
            Sort(this);
            this[0].Fuse = null;

            // Without an explicit anchor the grid minimum is used; translating by its negative
            // puts the grid's lower corner at (0,0), e.g. minimum (5,3) becomes (0,0) and GetFrame
            // adds (5,3) back.
            Anchor = anchor ?? GetMin();
            Grid.Translate(-Anchor);
        }

        #endregion
        #region --- Local Methods ---

        public Alpha_Build.Kernel.Primitive.Frames.Frame GetGridFrame()
        {
            var keys = Grid.Keys.ToList();
            // Frame spans the extreme grid keys: keys (0,0) to (4,2) give location (0,0) and size
            // (4,2), in grid coordinates relative to Anchor.
            var min = new Alpha_Build.Kernel.Primitive.Frames.XY(keys.Min(i=>i.X),keys.Min(i=>i.Y));
            var max = new Alpha_Build.Kernel.Primitive.Frames.XY(keys.Max(i => i.X), keys.Max(i => i.Y));
            return new Alpha_Build.Kernel.Primitive.Frames.Frame( min, max- min);
        }
        public Alpha_Build.Kernel.Primitive.Frames.Frame GetFrame()
        {
            var grid = GetGridFrame();
            grid.Translate(Anchor);
            return grid;
        }

        public XY GetMin()
        {
            var keys = Grid.Keys.ToList();
            return new Alpha_Build.Kernel.Primitive.Frames.XY(keys.Min(i => i.X), keys.Min(i => i.Y));
        }

        public Alpha_Build.Kernel.Primitive.Frames.Frame GetMarginedFrame()
        {
            var keys = Grid.Keys.ToList();
            // With keys (0,0) to (4,2) and margin 2 this gives location (-2,-2) and size (8,6).
            var min = new Alpha_Build.Kernel.Primitive.Frames.XY(keys.Min(i => i.X)- Margin, keys.Min(i => i.Y)- Margin);
            var max = new Alpha_Build.Kernel.Primitive.Frames.XY(keys.Max(i => i.X)+ Margin, keys.Max(i => i.Y)+ Margin);
            return new Alpha_Build.Kernel.Primitive.Frames.Frame(min, max - min);
        }

        private Instance_Unit CreateUnit(SyntaxCell cell)
        {
            Alpha_Build.Kernel.Topology.AnchorFuse fuse = null;

            var datum = cell.Datum;

            if (datum != null)
            {
                // The datum ties the new unit to a side edge of the unit at DatumIndex, which must
                // already be in the list, i.e. from an earlier cell.
                fuse = new AnchorFuse(cell.Order,datum.OctoAnchor.Alternate, this[datum.DatumIndex].Edges[datum.OctoAnchor.Side] );
            }

            // The cell's proxy index must be valid in DefTable, which mirrors the syntax proxy
            // table.
            return new Instance_Unit(cell.Order, cell.Border.Location, cell.Orientation, DefTable[cell.Proxy.Index])
            {
                Fuse = fuse,
                Owner = this
            };
        }

        private void ConstructGrid()
        {
            Grid = new Alpha_Build.Kernel.Primitive.Grid();
            ForEach(u =>
            {
                for (int i = 0; i < 4; i++)
                {
                    // Each unit contributes four joints, one per corner index 0 to 3, filed under
                    // that corner's point.
                    Grid.Add(new Joint(u, i), u.Corners[i]);
                }
            });
        }

        public JointTopology CreateAllJointTopology()
        {
            // Every unit starts with an empty list, so units touching nothing still have an entry.
            var jointDictionary = new JointTopology(this.ToDictionary(i => i,
                i => new List<AdjacencyFuse>()));

            foreach (var gridPoint in Grid.Values)
            {
                if (gridPoint.Count < 2) continue;

                var jointList = gridPoint.ToList();

                foreach (var vertex in jointList)
                {
                    var others = jointList.ToList();
                    others.Remove(vertex);
                    // Each joint gets a fuse to every other joint at the same point, so a point
                    // with three joints yields six directed fuses.
                    jointDictionary[vertex.Owner].AddRange(others.Select(i => new AdjacencyFuse(vertex, i)));
                }
            }

            return jointDictionary;
        }

        public JointTopology CreateCommonJointTopology()
        {
            var jointDictionary = new JointTopology(this.ToDictionary(i => i,
                i => new List<AdjacencyFuse>()));

            foreach (var gridPoint in Grid.Values)
            {
                if (gridPoint.Count < 2) continue;

                var jointList = gridPoint.ToList();

                foreach (var joint in jointList)
                {
                    var others = jointList.ToList();
                    others.Remove(joint);
                    // Same pairing as CreateAllJointTopology, but keeps only fuses for which
                    // IsCommon holds.
                    jointDictionary[joint.Owner].AddRange(others.Select(i => new AdjacencyFuse(joint,i)).Where(i=>i.IsCommon()));
                }
            }
            return jointDictionary;
        }

        #endregion
        #region --- Interfaces ---

        public override string ToString()
        {
            return $"Span [{Count}]";
        }
        #endregion
        #region --- Converters ---

       

        public SyntaxTree ToSyntax()
        {
            // Each prototype maps to one proxy carrying its size and name, so every cell's
            // ToSyntax can look up the proxy for its own prototype.
            var proxyDic = DefTable.ToDictionary(i => i, i => new SyntaxProxy(i.Size, i.Name));
            return new SyntaxTree(proxyDic.Values,this.Select(c=>c.ToSyntax(proxyDic)));
        }

        #endregion
    }
}
