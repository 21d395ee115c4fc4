/*
 * Holds a Q side and a nativity flag, both fixed at construction and exposed read-only.
 */
using Alpha_Build.AlphaBuild.Primitive;

namespace Alpha_Build.AlphaBuild.Targets
{
    public struct HemiPanel
    {
        public Q Side { get; }
        public bool Nativity { get; }

        /// <summary>
        /// Prints the side's text, followed by "!" only when Nativity is true.
        /// </summary>
        public override string ToString() => string.Format("{0}{1}", Side, Nativity ? "!" : "");

        public HemiPanel(Q side, bool nativity)
        {
            Side = side;
            Nativity = nativity;
        }
    }
}
