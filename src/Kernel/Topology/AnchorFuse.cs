/*
 * A half-edge copied from another, tagged with an order number, which can become a syntax datum.
 */
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Syntax;
using Alpha_Build.Kernel.Targets;

namespace Alpha_Build.Kernel.Topology
{
    public class AnchorFuse : HemiEdge
    {
        public readonly int Order;

        /// <summary>
        /// Copies only the owner and octon, not pairing or match links.
        /// </summary>
        public AnchorFuse(int order, HemiEdge a) : base(a) => Order = order;

        public AnchorFuse(int order, bool alternativity, Edge ownerEdge) : base(alternativity, ownerEdge) =>
            Order = order;

        public AnchorFuse() => Order = 0;

        int Code => Proxiton.Value | DatumOrder << 3;

        public override string ToString() => $"<{Order}> {base.ToString()}";
        
        /// <summary>
        /// The datum index is the owning unit's Order, not this fuse's Order.
        /// </summary>
        public SyntaxDatum ToSyntax() => new SyntaxDatum(DatumOrder, OctoNode);
    }
}
