/*
 * Links a datum joint to a node joint and can fix the node's unit to an anchor half-edge chosen
 * from the datum.
 */
using System;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Targets;

namespace Alpha_Build.Kernel.Topology
{
    public class AdjacencyFuse:IComparable<AdjacencyFuse>
    {
        public Joint Datum;
        public Joint Node;

        public AdjacencyFuse(Joint datum, Joint node)
        {
            Datum = datum;
            Node = node;
        }

        /// <summary>
        /// A corner difference of 1 anchors on the datum's After half; any other difference on its
        /// Before half.
        /// </summary>
        public HemiEdge AnchorDatum => Datum.Corner - Node.Corner == 1 ? Datum.After : Datum.Before;

        public bool IsCommon() => Datum.Corner - Node.Corner != 2;

        public override string ToString() => $"{Datum} → {Node}";

        public int CompareTo(AdjacencyFuse other)
        {
            if (other is null)
                return 1;

            var first = Datum.CompareTo(other.Datum);
            if (first != 0)
                return first;
            return Node.CompareTo(other.Node);
        }

        AnchorFuse ToAnchor(int order) => new AnchorFuse(order, AnchorDatum);

        /// <summary>
        /// Sets the fuse only if the node's unit has none yet; unit always returns that unit, even
        /// when false is returned.
        /// </summary>
        public bool Internalize(int order, out Instance_Unit unit)
        {
            unit = Node.Owner;
            if (Node.Owner.Fuse != null)
                return false;
            Node.Owner.Fuse = ToAnchor(order);
            return true;
        }
    }
}
