/*
 * The match between two half-edges, ordered so A has the lower unit order and B the higher; on
 * equal orders b becomes A.
 */
using System;
using Alpha_Build.Kernel.Targets;


namespace Alpha_Build.Kernel.Topology
{
    public class HemiAdjacancy : IComparable<HemiAdjacancy>
    {
        public Adjacency Ad { get; }

        public HemiAdjacancy(HemiEdge a, HemiEdge b, out bool neo)
        {
            HemiEdge.Match(a, b, this);
            // If the other halves are already matched, the Adjacency they made is reused instead
            // of a new one.
            neo = !ReferenceEquals(a.HemiPair.MatchPair, b.HemiPair);
            Ad = neo ? new Adjacency(this) : a.HemiPair.Connection.Ad;
            if (a.DatumOrder < b.DatumOrder)
            {
                A = a;
                B = b;
            }
            else
            {
                A = b;
                B = a;
            }
        }

        public override string ToString() => $"{A} - {B}";

        public HemiEdge A { get; }
        public HemiEdge B { get; }

        public int CompareTo(HemiAdjacancy other)
        {
            if (ReferenceEquals(this, other))
                return 0;
            if (other is null)
                return 1;

            var first = A.CompareTo(other.A);
            if (first != 0)
                return first;

            return B.CompareTo(other.B);
        }
    }
}
