/*
 * Keeps proxies sorted, with each proxy's Index set to its sorted position. GenerateCell unpacks a
 * packed integer into an orientation, a proxy index and datum values.
 */
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using System.Collections.Generic;

namespace Alpha_Build.Kernel.Syntax;

public class SyntaxProxyTable : List<SyntaxProxy>
{
    public SyntaxProxyTable(IEnumerable<SyntaxProxy> proxies) : base(proxies)
    {
        Sort();
        for (var i = 0; i < Count; i++)
            this[i].Index = i;
    }

    public SyntaxCell GenerateCell(int code)
    {
        // Field 1 indexes this sorted table, so the same code names a different proxy if the
        // table's contents change.
        var fields = code.Chopp(3, 5, 3, 5);
        return new SyntaxCell(
            this[fields[1]],
            (QTM)fields[0],
            new SyntaxDatum(fields[3], fields[2]));
    }
}
