/*
 * Holds a textual layout of cells: each SyntaxCell names a proxy, an orientation and a datum that
 * anchors it to an earlier cell at an octon point. SyntaxTree builds the cells from a story and
 * numbers the distinct proxy names. Its Reconstruct turns the sequence back into placed frames,
 * sizing each proxy from its name when no matching sizes are given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Alpha_Build.AlphaBuild.Primitive;
using Alpha_Build.AlphaBuild.Primitive.Frames;
using Alpha_Build.AlphaBuild.Topology;
using static System.Convert;

namespace Alpha_Build.AlphaBuild.Syntax
{
    public class SyntaxArrangement
    {
        public SyntaxCell[] Cells;
        public string[] Proxies;

        public SyntaxArrangement(string[] proxies, SyntaxCell[] cells)
        {
            Proxies = proxies;
            Cells = cells;
        }

        public SyntaxArrangement(SyntaxCell[] cells)
        {
            Cells = cells;
            // Names are sorted but not made distinct, unlike SyntaxTree.ProxyTable.
            Proxies = cells.Select(i => i.ProxyName).OrderBy(i => i).ToArray();
        }
    }

    public class SyntaxCell
    {
        public string ProxyName;
        public int Proxy;
        public QTM Orientation;
        public int Order;
        public SyntaxDatum Datum;

        public SyntaxCell(int order, string proxy, QTM orientation,
           SyntaxDatum datum)
        {
            Order = order;
            // Stays -1 until SyntaxTree assigns the index into its proxy table.
            Proxy = -1;
            ProxyName = proxy;
            Orientation = orientation;
            Datum = datum;
        }

        public SyntaxCell(string proxyName, QTM orientation)
        {
            Order = 0;
            Proxy = -1;
            ProxyName = proxyName;
            Orientation = orientation;
            // A null datum marks the first cell, which Reconstruct places at the origin.
            Datum = null;
        }

        public string ShortString() => Datum?.ToString() ?? "_";

        public override string ToString() =>
           $"[{Proxy}]#{Order:00} {Orientation} <{Datum?.ToString() ?? "Zero-Cell"}>";
    }

    public class SyntaxDatum
    {
        public int Index;
        public Octon OctoAnchor;

        public SyntaxDatum(int index, Octon octoCorner)
        {
            Index = index;
            OctoAnchor = octoCorner;
        }

        public SyntaxDatum(HemiTarget t)
        {
            Index = t.DatumOrder;
            OctoAnchor = t.OctoNode;
        }

        /// <summary>
        /// Index -1 marks an empty datum, which prints as 'Nan'.
        /// </summary>
        public SyntaxDatum() : this(-1, default) { }

        public override string ToString() =>
           Index >= 0 ? $"{Index:00}{OctoAnchor}" : "Nan";

        /// <summary>
        /// Orders by comparing Index with the joint's OwnerId; a null joint sorts before this
        /// datum.
        /// </summary>
        public int CompareTo(Targets.Joint other)
        {
            if (other == null) return 1;
            return Index.CompareTo(other.OwnerId);
        }
    }

    public class SyntaxTree : List<SyntaxCell>
    {
        private static readonly Regex Parser = new Regex(@"(?<core>\w+) (?<x>\d+)x(?<y>\d+)");

        public SyntaxTree(Story span) : base(span.Select(i => i.ToSyntax()))
        {
            // Proxy numbers are positions in this sorted list of distinct names, so equal names
            // share one number.
            ProxyTable = this.Select(i => i.ProxyName).Distinct().ToList();
            ProxyTable.Sort();

            ForEach(i => i.Proxy = ProxyTable.IndexOf(i.ProxyName));
        }

        public List<string> ProxyTable { get; }

        public override string ToString() => this.Join("", i => i.ShortString());

        public List<Frame> Reconstruct(NamedXy[] frames = null)
        {
            // Supplied sizes are used only when there is exactly one per proxy name; otherwise
            // each name is parsed by Framize.
            if (frames == null || frames.Length != ProxyTable.Count)
                frames = ProxyTable.Select(Framize).ToArray();

            // The first cell is placed at the origin; an empty tree throws here.
            var i = this[0];
            var HolderList = new List<Frame> { frames[i.Proxy].GetHolder(i.Orientation.IsOdd) };
            HolderList[0].Place();

            foreach (var s in this.Skip(1))
            {
                var f = frames[s.Proxy].GetHolder(s.Orientation.IsOdd);
                // Datum.Index must point to an already placed cell, since HolderList grows in cell
                // order.
                f.Place(HolderList[s.Datum.Index], s.Datum.OctoAnchor);
                HolderList.Add(f);
            }
            return HolderList;
        }

        /// <summary>
        /// Divides by GlobalScope, then by 100, and truncates; with a GlobalScope of 1, '3000'
        /// becomes 30.
        /// </summary>
        private static int parser(Match m, string c) => (int)(int.Parse(m.Groups[c].Value) / Arrangement.Building.GlobalScope / 100);

        /// <summary>
        /// Expects a word, one space, then 'NxM' anywhere in the text, and returns null otherwise.
        /// With a GlobalScope of 1, 'Wall 3000x600' gives a 30x6 size named Wall.
        /// </summary>
        public NamedXy Framize(string arg)
        {
            var M = Parser.Match(arg);
            if (!M.Success)
                return null;

            var x = parser(M, "x");
            var y = parser(M, "y");
            return new NamedXy(x, y, M.Groups["core"].Value);
        }
    }
}
