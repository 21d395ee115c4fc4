/*
 * Wraps syntax cells in a list, builds a sorted table of their distinct proxy names, and stores in
 * each cell the index of its name in that table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Alpha_Build.AlphaBuild.Syntax
{
    /// <summary>
    /// A list of Proxies with a complimentary table of ProxyNames.
    /// </summary>
    public class SyntaxSpanning : List<SyntaxCell>
    {
        public List<string> ProxyTable { get; }

        public SyntaxSpanning(IEnumerable<SyntaxCell> fuses) : base(fuses)
        {
            ProxyTable = this.Select(i => i.ProxyName)
                                .Distinct()
                                .ToList();
            ProxyTable.Sort();

            // Names b, a, b give table [a, b] and Proxy values 1, 0, 1.
            this.ForEach(i => i.Proxy = ProxyTable.IndexOf(i.ProxyName));
        }

        public override string ToString() => "Spanning-Syntax";
    }
}
