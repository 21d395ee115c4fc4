/*
 * Stores a sequence of cells with their proxy table, numbering each cell's Order by its position.
 * Reconstruct places the first cell at the inception point. Each later cell is placed against the
 * border of the cell its datum names.
 */
using Alpha_Build.Kernel.Primitive.Frames;
using System.Collections.Generic;
using System.Linq;

namespace Alpha_Build.Kernel.Syntax;

public class SyntaxTree : List<SyntaxCell>
{
    public SyntaxProxyTable ProxyTable { get; }

    public override string ToString()
    {
        return this.Join("", i => i.ShortString());
    }


    public void Reconstruct(XY inception)
    {
        var prime = this[0];
        // The first cell is the root: it has no datum and is placed directly at inception.
        prime.Datum = null;
        prime.Border = prime.Proxy.GetHolder(prime.Orientation.IsOdd, inception);
        foreach (var cell in this.Skip(1))
            cell.Border = cell.Proxy.GetHolder(cell, this[cell.Datum.DatumIndex].Border);
    }

    public SyntaxTree(List<string> proxies, IEnumerable<int> nodes, XY inception)
    {
        ProxyTable = new SyntaxProxyTable(proxies.Select(i => new SyntaxProxy(i)));
        AddRange(nodes.Select(ProxyTable.GenerateCell));
        for (var i = 0; i < Count; i++)
            this[i].Order = i;
        Reconstruct(inception);
    }

    /// <summary>
    /// This constructor does not call Reconstruct, so cells keep the borders they arrive with.
    /// </summary>
    public SyntaxTree(IEnumerable<SyntaxProxy> proxyTable, IEnumerable<SyntaxCell> nodes)
    {
        ProxyTable = new SyntaxProxyTable(proxyTable);
        AddRange(nodes);
        for (var i = 0; i < Count; i++)
            this[i].Order = i;
    }
}
