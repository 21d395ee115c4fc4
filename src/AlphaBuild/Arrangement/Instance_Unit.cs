/*
 * Represents one placed copy of a proxy block, with its orientation, placement frame, four-way
 * edges and an optional anchor inside a story. The constructor gets the frame's reference position
 * by subtracting the orientation-transposed proxy size from the given location. Position, corner,
 * pin and transform values are all read back from that frame, the orientation and the owner story.
 * Instances sort by anchor, with Id breaking ties.
 */
using Alpha_Build.AlphaBuild.Adaptor;
using Alpha_Build.AlphaBuild.Primitive;
using Alpha_Build.AlphaBuild.Primitive.Frames;
using Alpha_Build.AlphaBuild.Syntax;
using Alpha_Build.AlphaBuild.Targets;
using Alpha_Build.AlphaBuild.Topology;
using Rhino.Geometry;
using System;
using System.Linq;

namespace Alpha_Build.AlphaBuild.Arrangement
{
	public class Instance_Unit : IComparable<Instance_Unit>
    {
        public int Id { get; set; }
        public Proxy_Unit Proxy { get; }
        public QTM Orientation { get; }
        public AnchorFuse Anchor { get; set; }
        public Story Owner;

        public Point3d Center => Proxy.CenterFor(Orientation, GlobalLocation);
        public Frame Bound { get; }
        public XY PIN => Bound.GetPin(Orientation);
        public XY GlobalLocation => Bound.Location;
        public XY LocalPosition
        {
            get
            {
                var calculation = GlobalLocation.Duplicate();
                // Local position is relative to the owning story's anchor. Without an owner it
                // equals the global location.
                if (Owner != null) calculation.Translate(-Owner.Anchor);
                return calculation;
            }
        }

        /// <summary>
        /// Edges are indexed by the integer value of the QM key, so this works when QM.Collection
        /// lists its values in numeric order from zero.
        /// </summary>
        public Edge this[QM index] => Edges[(int)index];
        public QuadCorner Corners => Orientation.Corners(Bound);
        public Edge[] Edges { get; }
        public QuadCorner Vertices => Corners.Cycled(Orientation);


        public Instance_Unit(int id, Proxy_Unit refcell, XY location, QTM orientation)
        {
            Proxy = refcell;
            Orientation = orientation;
            Id = id;
            var size = Proxy.Size;
            // Each edge gets a reference back to this instance, so the edges and the instance must
            // be created together.
            Edges = QM.Collection.Select(i => new Edge(this,i)).ToArray();
            
            XY referencePosition =
                location - (PrimeXY)Orientation.Transpose(size);
            Bound = refcell.GenerateInstanceFrame(orientation, referencePosition);
        }

        /// <summary>
        /// Bound and Edges stay null here, so Center, PIN, Corners, the indexer and GetTransform
        /// cannot be used on such an instance.
        /// </summary>
        public Instance_Unit()
        {
            Proxy = null;
            Id = -1;
        }

        /// <summary>
        /// Only an anchor that has an owner is written out. Then the syntax also carries the
        /// anchor's order and a datum built from the anchor.
        /// </summary>
        public SyntaxCell ToSyntax() => (Anchor?.Owner == null) ? new SyntaxCell(Proxy.ToString(), Orientation) : new SyntaxCell(Anchor.Order, Proxy.ToString(), Orientation , new SyntaxDatum(Anchor));
        public override string ToString() => $"#{Id:00}  {Orientation} [{Proxy}]";

        /// <summary>
        /// Anchored pairs compare by anchor, falling back to Id. If either side lacks an anchor,
        /// only Ids count, so #3 without an anchor sorts before anchored #7. A null other sorts
        /// first.
        /// </summary>
        public int CompareTo(Instance_Unit other)
        {
            if (this == other) return 0;
            if (other == null) return 1;
            if (Anchor == null || other.Anchor == null) return Id.CompareTo(other.Id);
            var c = Anchor.CompareTo(other.Anchor);
            return c != 0 ? c : Id.CompareTo(other.Id);

        }

        public Transform GetTransform() => XFromAdapter.ToTransForm(Orientation, Bound, Owner);
        public BoundingBox GetBoundingBox() => Proxy.GetFitBox(GetTransform());

        public string Tag => $"#{Id} {Orientation}\n{Proxy}";
    }
}
