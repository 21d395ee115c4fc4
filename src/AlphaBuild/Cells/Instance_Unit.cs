/*
 * Places one Proxy_Unit (a block-backed unit) at a grid location with an orientation, and belongs
 * to a Story through Host. The constructor builds the edges and the world-space corners from the
 * proxy's frame. The instance can be turned into a SyntaxCell. It sorts by anchor first and then
 * by Id, and it computes its boundary once and keeps it.
 */
using System;
using System.Linq;
using Alpha_Build.Params;
using Rhino;
using Rhino.Geometry;
using Rhino.Runtime;
using Alpha_Build.AlphaBuild.Adaptor;
using Alpha_Build.AlphaBuild.Syntax;
using Alpha_Build.AlphaBuild.Targets;
using Alpha_Build.AlphaBuild.Topology;
using Alpha_Build.AlphaBuild.Primitive;
using Alpha_Build.AlphaBuild.Primitive.Frames;


namespace Alpha_Build.AlphaBuild.Cells
{
    public class Instance_Unit : IComparable<Instance_Unit>
    {
        public GPOINT[] Corners;
        public Edge[] Edges;



        public int Id { get; set; }
        public Proxy_Unit Proxy { get; }
        public GPOINT Location { get; }
        public QTM Orientation { get; }
        public Story Host { get; set; }
        public AnchorFuse Anchor { get; set; }
        private Bound _b;

        /// <summary>
        /// Proxy, Location and Orientation must be assigned before CreateQuads, because CreateQuads
        /// reads all three.
        /// </summary>
        public Instance_Unit(int id,Proxy_Unit refcell, GPOINT location,QTM orientation)
        {
            Proxy = refcell;
            Orientation = orientation;
            Location = location;
            Id= id;
            CreateQuads();

        }

        public Edge this[Q index] => Edges[(int)index];


        /// <summary>
        /// Leaves Proxy, Edges and Corners null, so Story.FillGrid and the geometry members fail on
        /// an instance built this way.
        /// </summary>
        public Instance_Unit()
        {
            Proxy = null;
            Id = -1;
        }

        private void CreateQuads()
        {
            Frame frame = Proxy.Frame;
            Edges =Q.Collection.Select(i => new Edge(this, i)).ToArray();
            // The corners are offsets from this zero point, which is Location minus the frame as
            // transposed by Orientation.
            GPOINT zeroPoint = Location - Orientation.Transpose(frame);
            Corners = Orientation.Corners(frame).Select(i => zeroPoint+i).ToArray();
        }


        /// <summary>
        /// Without an anchor, or with an anchor that has no owner, the cell is written without an
        /// order or a datum.
        /// </summary>
        public SyntaxCell ToSyntax()=>Anchor?.Owner==null
                ?new SyntaxCell(Proxy.Name, Orientation)
                : new SyntaxCell(Anchor.Order, Proxy.Name, Orientation, new SyntaxDatum(Anchor));


        public override string ToString()=>$"#{Id:00}  {Orientation} [{Proxy}]";

        /// <summary>
        /// Identical references compare as 0 and a null other sorts first. Anchors are compared
        /// only when both sides have one, and ties fall back to Id.
        /// </summary>
        public int CompareTo(Instance_Unit other)
        {
            if (this == other) return 0;
            if (other == null) return 1;
            if (Anchor == null || other.Anchor == null) return Id.CompareTo(other.Id);
            var comp=Anchor.CompareTo(other.Anchor);
            return comp != 0 ? comp : Id.CompareTo(other.Id); 
        }

        public Transform GetTransform()=>Adaptor.XFromAdapter.ToTransForm(Orientation,Location);
        public BoundingBox GetBoundingBox() => Proxy.GetFitBox(GetTransform());

        /// <summary>
        /// Computed on first access and then cached, so a later UpdateBound on the proxy does not
        /// change this bound.
        /// </summary>
        public Bound Boundary => _b ??= GetBound();

        public string Tag=>$"#{Id} {Orientation}\n{Proxy}";

        private Bound GetBound()=>Proxy.GetBound(Orientation, Location);
    }
}
