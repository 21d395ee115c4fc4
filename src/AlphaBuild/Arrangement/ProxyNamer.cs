/*
 * Parses and builds proxy block names of the form "AlphaBuild <core> <X>x<Y>". For example,
 * "AlphaBuild Wall 120x60" gives Core "Wall", X 120 and Y 60, and FullName rebuilds the same text.
 */
using Alpha_Build.AlphaBuild.Adaptor;
using System.Text.RegularExpressions;

namespace Alpha_Build.AlphaBuild.Arrangement
{
    public class ProxyNamer
    {
        public readonly int X;
        public readonly int Y;
        public readonly string Core;
        public readonly bool Matched;

        public const string Prefix = "AlphaBuild";
        public static readonly Regex ProxyFormat = new Regex(@"(AlphaBuild) (?<core>.+) ((?<X>\d+)x(?<Y>\d+))");


        public ProxyNamer(string t)
        {
            var match = ProxyFormat.Match(t);
            Matched = match.Success;
            // On a failed match, Core stays null and X and Y stay 0.
            if (!Matched) return;
            Core = match.Success ? match.Value : Regex.Replace(t, @"[\s-]", "_");
            var grp = match.Groups;
            Core = grp["core"].Value;
            // TryParse leaves 0 when the digit run overflows an int.
            int.TryParse(grp["X"].Value, out X);
            int.TryParse(grp["Y"].Value, out Y);
        }

        public ProxyNamer(string core, int xm, int ym)
        {
            // Module counts are converted back to lengths, scaled by 100 and truncated toward
            // zero.
            X = (int)(xm.Demodularize() * 100d); 
            Y = (int)(ym.Demodularize() * 100d);
            Core = core;
        }
        /// <summary>
        /// Non-numeric size strings give 0.
        /// </summary>
        public ProxyNamer(string core, string x, string y)
        {
            Core = core;
            int.TryParse(x, out X);
            int.TryParse(y, out Y);
        }


        public int[] Size => new[] { X, Y };
        public string FullName => Prefix + " " + ToString();
        public override string ToString()
        {
            return $"{Core} {X}x{Y}";
        }

    }
}
