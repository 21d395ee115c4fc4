using GH_IO.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alpha_Build
{
    public static class Extensions
    {
        public static string Join<T>(this IEnumerable<T> items, string separator) => string.Join(separator, items);

        public static string Join<T>(this IEnumerable<T> items, string separator, Func<T, string> text)
            => string.Join(separator, items.Select(text));

        public static int Round(this double x) => (int)Math.Round(x);

        /// <summary>
        /// Cuts the code into bit fields from the low end, e.g. Chopp(3, 5, 3, 5) gives
        /// orientation, proxy index, octon and datum index, the inverse of SyntaxCell.Code.
        /// </summary>
        public static int[] Chopp(this int code, params int[] widths)
        {
            var parts = new int[widths.Length];
            for (var i = 0; i < widths.Length; i++)
            {
                parts[i] = code & ((1 << widths[i]) - 1);
                code >>= widths[i];
            }
            return parts;
        }

        /// <summary>
        /// Reads the indexed items name,0, name,1 ... until one is missing.
        /// </summary>
        public static int[] GetIntArray(this GH_IReader reader, string name)
        {
            var items = new List<int>();
            while (reader.ItemExists(name, items.Count))
                items.Add(reader.GetInt32(name, items.Count));
            return items.ToArray();
        }
    }
}
