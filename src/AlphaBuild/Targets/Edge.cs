/*
 * Models one side of a cell as an edge that owns two halves, a native one and an alternate one,
 * which are created together and point at each other. Equality, ordering and both text forms are
 * keyed on the owning cell's Id and the side.
 */
using System;
using Alpha_Build.AlphaBuild.Arrangement;
using Alpha_Build.AlphaBuild.Primitive;
using Alpha_Build.AlphaBuild.Topology;

namespace Alpha_Build.AlphaBuild.Targets
{
    public class Edge : IComparable<Edge>
    {
        public Instance_Unit OwnerCell { get; }
        /// <summary>
        /// One side of the edge
        /// </summary>
        public HemiEdge Hemi_Native { get; }
        /// <summary>
        /// The other side of the edge in question
        /// </summary>
        public HemiEdge Hemi_Alternate { get; }
        public override bool Equals(object obj)
        {
            Edge e = obj as Edge;
            if (e == null) return false;
            // Only the owner's Id and the side are compared, so two Edge objects built separately
            // for the same cell side count as equal.
            return e.OwnerCell.Id == this.OwnerCell.Id && (int)e.Side == (int)Side;
        }

        #region Constructor
        public Edge(Instance_Unit ownerCell, Primitive.QM side)
        {
            OwnerCell = ownerCell;
            // Side must be set before the halves are built, because the HemiEdge constructor reads
            // ownerEdge.Side and OwnerCell.
            Side = side;
            // This constructor builds the native half and returns the alternate half through the
            // out parameter, already linked to it as HemiPair.
            this.Hemi_Native = new HemiEdge(this, out HemiEdge temp);
            this.Hemi_Alternate = temp;
        }
        #endregion

        public override string ToString()
            => $"[{OwnerCell.Id:00}{ProxySide}]{Side}";
        public string ToSimpleString()
            => $"{OwnerCell.Id:00}{Side}";

        /// <summary>
        /// Maps the local side through the owner's orientation, giving the side as seen in the
        /// proxy's own frame.
        /// </summary>
        public QM ProxySide => OwnerCell.Orientation.GetPanelQ(Side);

        public int OwnerId => OwnerCell.Id;
        public Primitive.QM Side { get; }

        public int CompareTo(Edge other)
        {
            if (this == other) return 0;
            if (other == null) return 1;
            var result = OwnerId.CompareTo(other.OwnerId);
            if( result != 0 ) return result;
            // Edges of the same owner are ordered by side value. For example, owner 3 side 1 sorts
            // before owner 3 side 2.
            return Side.Value.CompareTo(other.Side.Value);
            
        }
    }
}
