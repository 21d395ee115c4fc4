/*
 * Holds the joining and adjacency records between placed units. A Fuse links a datum joint to a
 * node joint and chooses the hemi-edges that anchor them from the difference of their corners.
 * Internalize gives the node's unit an AnchorFuse carrying an order, but only once. HemiAdjacancy
 * pairs two hemi-edges in owner-id order and shares an Adjacency across the pair. JointTopology
 * maps each unit to its fuses.
 */
using Alpha_Build.AlphaBuild.Adaptor;
using Alpha_Build.AlphaBuild.Arrangement;
using Alpha_Build.AlphaBuild.Primitive;
using Alpha_Build.AlphaBuild.Targets;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Alpha_Build.AlphaBuild.Topology
{
    public class AnchorFuse : HemiEdge
    {
        public int Order;
        public AnchorFuse(int order, HemiEdge a) : base(a)
        {
            Order = order;
        }
        public AnchorFuse()
        {
            Order = 0;
        }
        public override string ToString()
        {
            return $"<{Order}>{base.ToString()}";
        }
    }

    public class Fuse : System.IComparable<Fuse>
    {
        public Joint Datum;
        public Joint Node;
        public Fuse(Joint datum, Joint node)
        {
            Datum = datum;
            Node = node;
        }

        /// <summary>
        /// A corner difference of exactly 1 picks the datum's After and the node's Before. Any
        /// other difference picks Datum.Before and Node.After.
        /// </summary>
        public HemiEdge AnchorDatum => (Datum.Corner - Node.Corner) == 1 ? Datum.After : Datum.Before;
        public HemiEdge AnchorNode => (Datum.Corner - Node.Corner) == 1 ? Node.Before : Node.After;
        /// <summary>
        /// Only a corner difference of exactly 2 counts as not common.
        /// </summary>
        public bool IsCommon() => ((Datum.Corner - Node.Corner) != 2);
        public override string ToString()
        {
            return $"{Datum} → {Node}";
        }

        public int CompareTo(Fuse other)
        {
            if (other == null) return 1;
            var dat = Datum.CompareTo(other.Datum);
            if (dat != 0) return dat;
            return Node.CompareTo(other.Node);
        }

        private AnchorFuse ToAnchor(int order) => new AnchorFuse(order, AnchorDatum);
        /// <summary>
        /// The first fuse to reach an unanchored unit sets its anchor. Later calls return false and
        /// leave it unchanged, but they still output the unit.
        /// </summary>
        public bool Internalize(int order, out Instance_Unit unit)
        {
            unit = Node.Owner;
            if (Node.Owner.Anchor != null) return false;
            Node.Owner.Anchor = ToAnchor(order);
            return true;

        }
    }
    public interface IAdjacent
    {
        HemiTarget Alpha { get; }
        HemiTarget Beta { get; }
    }
    public class HemiAdjacancy : IAdjacent, System.IComparable<HemiAdjacancy>
    {
        public Adjacency Ad { get; }
        public HemiAdjacancy(HemiEdge a, HemiEdge b, out bool neo)
        {
            // After HemiEdge.Match links the two, neo is taken from whether their pairs' MatchPair
            // differ. A new Adjacency is made only then; otherwise a's existing connection's
            // Adjacency is reused.
            neo = HemiEdge.Match(a, b, this);
            neo = !(a.HemiPair.MatchPair == b.HemiPair);
            Ad = neo ? new Adjacency(this) : a.HemiPair.Connection.Ad;
            // The lower owner Id becomes A. On equal Ids, b becomes A.
            if (a.OwnerId < b.OwnerId) { A = a; B = b; }
            else { A = b; B = a; }
        }
        public override string ToString()
        {
            return $"{A} - {B}";
        }
        public HemiEdge A { get; }
        public HemiEdge B { get; }
        public HemiTarget Alpha => A;
        public HemiTarget Beta => B;

        public int CompareTo(HemiAdjacancy other)
        {
            if (this == other) return 0;
            if (other == null) return 1;

            var a = A.CompareTo(other.A);
            return a == 0 ? B.CompareTo(other.B) : a;
        }
    }
    public abstract class HemiTarget : System.IComparable<HemiTarget>
    {
        public Arrangement.Instance_Unit Owner { get; }
        public Primitive.Octon OctoNode;
        public abstract Primitive.Octon Proxiton { get; }
        /// <summary>
        /// Gives -1 when there is no owner or the owner has no anchor.
        /// </summary>
        public int DatumOrder => Owner?.Anchor?.Order ?? -1;

        protected HemiTarget(Instance_Unit owner, Primitive.Octon octoNode)
        {
            Owner = owner;
            OctoNode = octoNode;
        }

        public override string ToString()
        {
            return Owner == null? "-Nan- " :$"#{Owner.Id:00} <{DatumOrder:00}> {OctoNode}";
        }
        public int OwnerId => Owner?.Id ?? -1;
        /// <summary>
        /// Compares only owner Ids, with ownerless targets counting as -1.
        /// </summary>
        public int CompareTo(Joint other)
        {
            if (other == null) return 1;
            return OwnerId.CompareTo(other.OwnerId); 
        }
        public int CompareTo(HemiTarget other)
        {
            if (other == null) return 1;
            // Owners are ordered by Instance_Unit's anchor-then-Id comparison. The side value
            // breaks ties.
            var o = Owner.CompareTo(other.Owner);
            if (o != 0) return o;
            return OctoNode.Side.Value.CompareTo((int)other.OctoNode.Side);
        }
    }

    public class JointTopology : Dictionary<Instance_Unit, List<Fuse>>
    {
        public JointTopology(Dictionary<Instance_Unit, List<Fuse>> toDictionary) : base(toDictionary)
        {
        }

        /// <summary>
        /// For each fuse of x, removes from the neighbouring unit's list every fuse whose node
        /// belongs to x. The entry for x itself stays, and every neighbour must be a key or the
        /// indexer throws.
        /// </summary>
        public void Cleanup(Instance_Unit x)
        {
            this[x].ForEach(f => this[f.Node.Owner].RemoveAll(i => i.Node.Owner == x));
        }
    }
    
}
