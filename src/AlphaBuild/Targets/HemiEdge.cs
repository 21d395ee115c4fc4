/*
 * Represents one half of an Edge, carrying the owner cell and an Octon made of the edge's side
 * plus an alternate flag. Each edge creates its two halves together and links them through
 * HemiPair. Match later joins halves of two different edges through a shared adjacency, setting
 * MatchPair and Connection on both.
 */
using Alpha_Build.AlphaBuild.Arrangement;
using Alpha_Build.AlphaBuild.Topology;
using Rhino.Geometry;
namespace Alpha_Build.AlphaBuild.Targets
{
    public class HemiEdge : HemiTarget
    {
        public HemiAdjacancy Connection { get; private set; }
        public HemiEdge MatchPair { get; private set; }
        public HemiEdge HemiPair { get; private set; }
        
        public override Primitive.Octon Proxiton
        {
            get
            {
                var qa = Owner.Orientation;
                // The side is mapped through the orientation, and the alternate flag is inverted
                // when the orientation is flipped. For example, Flip true with Alternate false
                // gives true.
                return new Primitive.Octon(qa.GetPanelQ(OctoNode.Side), qa.Flip != OctoNode.Alternate);
            }

        }
        public override string ToString()
           => $"#{OwnerId}{OctoNode}";


        /// <summary>
        /// The Octon stores the edge's side together with the flag that tells the native half
        /// (false) from the alternate half (true).
        /// </summary>
        protected HemiEdge(bool alternativity, Edge ownerEdge) : base(ownerEdge.OwnerCell, new Primitive.Octon(ownerEdge.Side, alternativity))
        {
        }
        /// <summary>
        /// Copy constructor
        /// </summary>
        protected HemiEdge(HemiEdge a) : base(a.Owner, a.OctoNode)
        {
        }

        
        /// <summary>
        /// Calling this(false, ...) makes this object the native half. Its alternate twin is
        /// created here and both HemiPair links are set before the constructor returns.
        /// </summary>
        public HemiEdge(Edge ownerEdge, out HemiEdge pair) : this(false,ownerEdge){
            pair = new HemiEdge(true, ownerEdge);
            HemiPair = pair;
            pair.HemiPair = this;
        }


        protected HemiEdge() : base(null, default(Primitive.Octon))
        {
           
        }

        public static bool Match(HemiEdge a,HemiEdge b, HemiAdjacancy connection)
        {
            // Only a's Connection is checked. When it is unset, both halves become each other's
            // MatchPair, share the same connection, and the method returns true.
            if (a.Connection != null) return false;
            a.MatchPair = b;
            a.Connection = connection;
            b.MatchPair = a;
            b.Connection = connection;
            return true;
        }

        
    }

}
