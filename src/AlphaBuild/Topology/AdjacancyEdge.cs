using System;
using Alpha_Build.AlphaBuild.Targets;
namespace Alpha_Build.AlphaBuild.Topology
{

    /// <summary>
    /// Pairs two edges with the lower owner id first, so either argument order gives the same A and
    /// B; pairs sort by A, then B.
    /// </summary>
    public class AdjacancyEdge : IAdjacent, IComparable<AdjacancyEdge>
    {
        public AdjacancyEdge(Edge a, Edge b)
        {
            if (a.Owner.Id < b.Owner.Id)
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

        public override string ToString() => $"{A} ↔ {B}";

        public Edge A { get; }
        ITarget IAdjacent.A => A;

        public Edge B { get; }
        ITarget IAdjacent.B => B;

        public int CompareTo(AdjacancyEdge other)
        {
            // The same instance compares equal, and a null other sorts first.
            if (this == other) return 0;
            if (other == null) return 1;
            int c = A.CompareTo(other.A);
            return c == 0 ? B.CompareTo(other.B) : c;
        }
    }
}
