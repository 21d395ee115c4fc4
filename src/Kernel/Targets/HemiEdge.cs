/*
 * Half of an edge: each Edge builds a native and an alternate half, linked through HemiPair. Match
 * ties a half to a half on another unit and records the shared HemiAdjacancy, which adjacency
 * search uses to tell whether two edges are linked on both halves.
 */
using System;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Topology;


namespace Alpha_Build.Kernel.Targets
{
    public class HemiEdge:IComparable<HemiEdge>
    {
        public Octon OctoNode; 
        
        protected HemiEdge(Instance_Unit owner, Octon octoNode)
        {
            Owner = owner;
            OctoNode = octoNode;
        }

        protected HemiEdge(bool alternativity, Edge ownerEdge) :
            this(ownerEdge.OwnerCell, new Octon(ownerEdge.Side, alternativity))
        {
        }

        protected HemiEdge(HemiEdge a):this(a.Owner,a.OctoNode)
        {
            
        }



        /// <summary>
        /// Builds the native half and hands back the alternate one, linking them to each other.
        /// </summary>
        public HemiEdge(Edge ownerEdge, out HemiEdge pair) : this(false, ownerEdge)
        {
            pair = new HemiEdge(true, ownerEdge);
            HemiPair = pair;
            pair.HemiPair = this;
        }

        /// <summary>
        /// Leaves the owner null, so members that read the owner throw NullReferenceException.
        /// </summary>
        protected HemiEdge() : this(null, default)
        {
        }
        public Instance_Unit Owner { get; }

        public int DatumOrder => Owner.Order;

        int Code => Proxiton.Value | DatumOrder << 3;

        public HemiEdge MatchPair { get; private set; }
        public HemiEdge HemiPair { get; private set; }

        public Octon Proxiton
        {
            get
            {
                var tp = Owner.Orientation;
                // The panel side comes from the owner's orientation; the alternate flag is
                // inverted when that orientation is flipped.
                return new Octon(tp.GetPanelQ(OctoNode.Side), tp.Flip != OctoNode.Alternate);
            }
        }

        public HemiAdjacancy Connection { get; private set; }

        /// <summary>
        /// Orders by owner, then by side, so both halves of one edge compare equal.
        /// </summary>
        public int CompareTo(HemiEdge other)
        {
            if (other is null)
                return 1;
            var first = Owner.CompareTo(other.Owner);
            if (first != 0)
                return first;
            return OctoNode.Side.Value.CompareTo(other.OctoNode.Side);
        }

        public override string ToString() => $"{DatumOrder}{OctoNode}";

        /// <summary>
        /// Only a's connection is checked: if a is already connected nothing changes and false is
        /// returned; otherwise b is linked to a, replacing any match b had.
        /// </summary>
        public static bool Match(HemiEdge a, HemiEdge b, HemiAdjacancy connection)
        {
            if (!(a.Connection is null))
                return false;

            a.MatchPair = b;
            a.Connection = connection;
            b.MatchPair = a;
            b.Connection = connection;
            return true;
        }
    }
}
