/*
 * Wraps a Story, which is a collection of cells with a grid frame, so it can move through
 * Grasshopper. A story can be built from unit wrappers plus an XY, or from a syntax tree. It
 * converts back to a syntax tree, or to a rectangle taken from its grid frame. Write and Read both
 * return false, so nothing is kept in a saved file. ExteriorBoundary unions the rectangles of all
 * the cells into outline curves.
 */
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Kernel.Syntax;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino;
using Rhino.Geometry;

using System.Collections.Generic;
using System.Linq;

namespace Alpha_Build.Params
{
    public class GH_Story : GH_Goo<Story>
    {
        public GH_Story() { }
        public GH_Story(Story a) { m_value = a; }
        /// <summary>
        /// Unwraps each GH_Unit into its Instance_Unit and keeps the list order when building the
        /// story at the given XY.
        /// </summary>
        public GH_Story(List<GH_Unit> skeletonCells, XY xy) : this() 
        {
            m_value = new Story(skeletonCells.Select(i => i.Value).ToArray(), xy);
        }
        public override IGH_Goo Duplicate() => (IGH_Goo)MemberwiseClone();

        public override bool Write(GH_IO.Serialization.GH_IWriter writer) { return false; }
        public override bool Read(GH_IO.Serialization.GH_IReader reader) { return false; }

        public override bool CastFrom(object source)
        {
            // A null source is rejected here, before the pattern match and the base cast.
            if (source is null) return false;

            switch (source)
            {
                case Story story:
                    m_value = story; return true;
                case GH_Syntax gH_Syntax:
                    m_value = new Story(gH_Syntax.Value); return true;

            }
            return base.CastFrom(source);
        }

        public override bool CastTo<T>(ref T target)
        {
            
            if (typeof(T).IsAssignableFrom(typeof(Story)))
            {
                target = (T)(object)m_value;
                return true;
            }
            if (typeof(T).IsAssignableFrom(typeof(GH_Syntax)))
            {
                target = (T)(object)new GH_Syntax( m_value.ToSyntax());
                return true;
            }
            if (typeof(T).IsAssignableFrom(typeof(GH_Rectangle)))
            {
                target = (T)(object)new GH_Rectangle(m_value.GetGridFrame().ToRectangle());
                return true;
            }
            
            return base.CastTo(ref target);
        }

        /// <summary>
        /// A null story prints as "Story []" because the null-conditional gives an empty count.
        /// </summary>
        public override string ToString() => "Story [" + m_value?.Count.ToString() + "]";

        public override bool IsValid => m_value != null;


        public override string TypeName => "Story";

        public override string TypeDescription => "Here is an Story";

        /// <summary>
        /// Turns each cell's Bound into a closed rectangle curve. CreateBooleanRegions then
        /// combines them on the world XY plane with no pick points, combined regions and a
        /// tolerance of 0.001. The result is the curves of region 0, so overlapping or touching
        /// cells merge into one outline.
        /// </summary>
        public Curve[] ExteriorBoundary()
        {
            var crvs = m_value.Select(cell => cell.Bound.ToRectangle().ToNurbsCurve()).ToList();
            
            return Curve.CreateBooleanRegions(crvs, Plane.WorldXY, new Point3d[0], true, 0.001).RegionCurves(0);
        }

    }




}
