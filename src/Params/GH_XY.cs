/*
 * Wraps an integer XY coordinate for Grasshopper. It saves the coordinate as "x" and "y" and can
 * be built from frames, points, units and text. A string that does not parse leaves the value
 * null, and the cast then reports failure.
 */
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel;
using System;
using Alpha_Build.Kernel.Arrangement;

namespace Alpha_Build.Params
{
    public class GH_XY : GH_Goo<XY>
    {
        public GH_XY() { m_value = null; }
        public GH_XY(XY x) { m_value = x; }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                // If either key is missing, the exception is swallowed and the previous value
                // stays. The result then comes from base.Read, not from this read.
                m_value = new XY(reader.GetInt32("x"), reader.GetInt32("y"));
            }
            catch(Exception ) { }
            return base.Read(reader);
            }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            if (m_value == null) return false;
            writer.SetInt32("x", m_value.X);
            writer.SetInt32("y", m_value.Y);
           
            return true;
        }

        public override bool CastTo<TQ>(ref TQ target)
        {
            if (typeof(TQ).IsAssignableFrom(typeof(XY)))
            { target = (TQ)(object)m_value; return true; }
            if (typeof(TQ).IsAssignableFrom(typeof(GH_Point)))
            { target = (TQ)(object)new GH_Point(m_value.ToPoint()); return true; }
            return base.CastTo(ref target);
        }


        public override bool CastFrom(object source)
        {
            switch(source)
            {
                case XY xy : m_value = xy; return true;
                case GH_Frame gH_Frame: m_value = gH_Frame.Value.Location; return true;
                // XY.Parse returning null marks unparsable text, and that null becomes a failed
                // cast.
                case string str: m_value = XY.Parse(str); return m_value != null; 
                case GH_String ghString : m_value = XY.Parse(ghString.Value); return m_value != null; 
                case GH_Point gH_Point : m_value = gH_Point.Value.ToXY(); return true;
                // A unit gives the location of its Bound, the same corner GH_Unit.Write saves.
                case GH_Unit b : m_value = b.Value.Bound.Location; return true;

            }
            return base.CastFrom(source);
        }
        public override IGH_Goo Duplicate() => (IGH_Goo)MemberwiseClone();

        public override string ToString() => m_value?.ToString() ?? "Null XY";


        public override bool IsValid => m_value != null;

        public override string TypeName => "XY";

        public override string TypeDescription => "XY";
    }
}
