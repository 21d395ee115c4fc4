/*
 * Wraps a SyntaxTree for Grasshopper and saves it in the document archive. Write stores each
 * cell's code under the indexed key "c", the border location of the first cell as "x" and "y", and
 * the proxy table joined with ';'. Read takes the same three keys and hands them to the SyntaxTree
 * constructor, so the two methods must agree on key names and on the separator. The only cast is
 * to and from SyntaxTree itself.
 */
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Kernel.Syntax;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using System;
using System.Linq;

using Rhino.Geometry;


namespace Alpha_Build.Params
{
    public class GH_Syntax : GH_Goo<SyntaxTree>
    {

        public GH_Syntax() { m_value = null; }
        public GH_Syntax(SyntaxTree x) { m_value = x; }

        /// <summary>
        /// Re-Initializa Syntax from Archive string
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Splitting on ';' undoes the Join in Write and gives back the proxy names in their
            // stored order.
            var _proxies = reader.GetString("proxies").Split(';').ToList();
            // GetIntArray collects the "c" entries that Write set one index at a time, so the
            // array order matches the cell order.
            var coded_cells = reader.GetIntArray("c");
            var _pos = new XY(reader.GetInt32("x"), reader.GetInt32("y"));

            m_value = new SyntaxTree(_proxies,coded_cells,_pos);
            return true;
        }


        /// <summary>
        /// Store Syntax in archive
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Nothing is saved for a null or empty tree; the location below comes from the first
            // cell.
            if (m_value is null || m_value.Count == 0) return false;
            for (int i = 0; i < m_value.Count; i++)
            {
                // Each cell keeps only its integer code, and the cell's position in the tree is
                // its index in "c".
                int c = m_value[i].Code;
                writer.SetInt32("c",i, c);
            }
            var pos = m_value[0].Border.Location;
            writer.SetInt32("x",pos.X);
            writer.SetInt32("y", pos.Y);


            // The proxy table goes last, joined with ';', which is the separator Read splits on.
            writer.SetString("proxies", m_value.ProxyTable.Join(";"));

            return true;

        }

        public override bool CastTo<TQ>(ref TQ target)
        {
            if (typeof(TQ).IsAssignableFrom(typeof(SyntaxTree)))
            { target = (TQ)(object)m_value; return true; }
            return base.CastTo(ref target);
        }


        public override bool CastFrom(object source)
        {
            if (source is SyntaxTree spanning_Syntax)
            {
                m_value = spanning_Syntax;
                return m_value != null;
            }
            return base.CastFrom(source);
        }

        public override IGH_Goo Duplicate() => (IGH_Goo)MemberwiseClone();

        public override string ToString() => m_value?.ToString() ?? "Invalid Spanning Syntax";

        /// <summary>
        /// A tree counts as valid only when it is non-null and has at least one element, the same
        /// condition Write needs before saving.
        /// </summary>
        public override bool IsValid => (m_value is SyntaxTree) ? m_value.Any() : false;


        public override string TypeName => "Spanning Syntax";

        public override string TypeDescription => "Spanning Syntax";
    }
}
