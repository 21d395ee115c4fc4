/*
 * Describes one cell of a syntax: which proxy it uses, its orientation and an optional datum
 * anchor. Both classes pack their parts into an integer Code, and the cell's Code also serves as
 * its hash.
 */
using System;
using System.Linq;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Kernel.Targets;

namespace Alpha_Build.Kernel.Syntax
{
    public class SyntaxCell
    {
        public Frame Border;
        public SyntaxProxy Proxy;
        public QTM Orientation;
        public int Order;
        public SyntaxDatum Datum;

        public SyntaxCell(SyntaxProxy proxy, QTM orientation, SyntaxDatum datum)
        {
            Proxy = proxy;
            Orientation = orientation;
            Datum = datum;
        }

        /// <summary>
        /// Bit layout: datum code from bit 8, proxy index from bit 3, orientation in the low bits;
        /// e.g. datum code 10, proxy 2 and orientation 5 give 2560 | 16 | 5 = 2581. The fields stay
        /// apart only while Orientation.Value is below 8 and Proxy.Index below 32; a null datum
        /// contributes 0.
        /// </summary>
        public int Code => ((Datum?.Code ?? 0) << 8) | (Proxy.Index << 3) | Orientation.Value;

        /// <summary>
        /// Copies order, proxy, datum and orientation; Border is not copied.
        /// </summary>
        protected SyntaxCell(SyntaxCell cell)
        {
            Order = cell.Order;
            Proxy = cell.Proxy;
            Datum = cell.Datum;
            Orientation = cell.Orientation;
        }

        public string ShortString() => Datum?.ToString() ?? "_";
        public override int GetHashCode() => Code;

        public override string ToString() =>
            $"#{Order:00} {Orientation} <{Datum?.ToString() ?? "Zero-Cell"}> [{Proxy.Name}]";
    }
    
    public class SyntaxDatum
    {
        public int DatumIndex;
        public Octon OctoAnchor;

        public SyntaxDatum(int datumIndex, Octon octoCorner)
        {
            DatumIndex = datumIndex;
            OctoAnchor = octoCorner;
        }

        /// <summary>
        /// Index above the anchor's low three bits: index 2 with anchor value 5 gives 16 | 5 = 21.
        /// </summary>
        public int Code => (DatumIndex << 3) | OctoAnchor.Value;

        public override string ToString() => DatumIndex < 0 ? "Nan" : $"{DatumIndex:00}{OctoAnchor}";

        /// <summary>
        /// Compares the datum index with the joint's owner id; a null joint ranks below this datum.
        /// </summary>
        public int CompareTo(Joint other)
        {
            if (other != null)
                return DatumIndex.CompareTo(other.OwnerId);
            return 1;
        }
    }

}
