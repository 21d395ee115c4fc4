/*
 * Describes a prototype's size and name for syntax trees. Its text code has the form name|XxY,
 * with each size in centimetres, and can be parsed back into a proxy. GetHolder builds the frame a
 * cell occupies, swapping width and height for odd orientations. Proxies sort by size, then by
 * name; a table stores that sorted position as Index, and packed cell codes refer to it.
 */
using Alpha_Build.Kernel.Primitive.Frames;
using System;
using System.Text.RegularExpressions;
using static Alpha_Build.Kernel.Primitive.AlphaExtend;

namespace Alpha_Build.Kernel.Syntax;

public class SyntaxProxy : XY, IComparable<SyntaxProxy>
{
    /// <summary>
    /// The core must be word characters and both sizes whole numbers; any other text throws in the
    /// constructor.
    /// </summary>
    private static readonly Regex ProxyParser = new Regex(@"^(?<core>\w+)\|(?<x>\d+)x(?<y>\d+)$");
    public string Name;
    public int Index;

    public SyntaxProxy(string code) : base(0, 0)
    {
        var m = ProxyParser.Match(code);
        if (!m.Success)
            throw new Exception("SyntaxProxy can not be parsed from: " + code);
        X = m.GetModularInt("x");
        Y = m.GetModularInt("y");
        Name = m.Groups["core"].Value;
    }

    public SyntaxProxy(PrimeXY size, string name) : base(size.X, size.Y)
    {
        Name = name;
    }

    public Frame GetHolder(bool isVertical, XY inception)
    {
        var holder = isVertical ? new Frame(Y, X) : new Frame(X, Y);
        holder.Location.Set(inception);
        return holder;
    }

    public Frame GetHolder(SyntaxCell cell, Frame datumFrame)
    {
        var holder = cell.Orientation.IsOdd ? new Frame(Y, X) : new Frame(X, Y);
        var dir = cell.Datum.OctoAnchor;
        // Shifts the holder so its point in the datum direction lands on the datum frame's point
        // in that same direction.
        holder.Location.Set(datumFrame[dir] - holder.Delta(dir));
        return holder;
    }

    public SyntaxProxy(int x, int y, string name) : base(x, y)
    {
        Name = name;
    }

    /// <summary>
    /// Turns a modular value into a rounded centimetre count for Code.
    /// </summary>
    private int CM(int x) => (x.Demodularize() * 100d).Round();
    public string Code => $"{Name}|{CM(X)}x{CM(Y)}";
    public override string ToString() => Code;

    public int CompareTo(SyntaxProxy other)
    {
        if (ReferenceEquals(this, other)) return 0;
        if (ReferenceEquals(null, other)) return 1;
        // When the XY comparison ties, ordinal name order decides.
        var baseComparison = base.CompareTo(other);
        return baseComparison != 0 ? baseComparison : string.Compare(Name, other.Name, StringComparison.Ordinal);
    }
}
