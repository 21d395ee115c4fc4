/*
 * Wraps a Building as Grasshopper goo so it can travel through parameters. It converts to and from
 * a bare Building, and a constructor can also build one directly from jagged arrays of unit
 * instances.
 */
using Alpha_Build.Kernel.Arrangement;
using Grasshopper.Kernel.Types;

namespace Alpha_Build.Params
{
    public class GH_Building : GH_Goo<Building>
    {
        public GH_Building()
        {
        }
        public GH_Building(Building a)
        {
            Value = a;
        }
        public GH_Building(Instance_Unit[][] skeletonCells)
        {
            Value = new Building(skeletonCells);
        }
        public override IGH_Goo Duplicate()
        {
            // The clone is shallow, so the duplicate shares the same Building object with this
            // wrapper.
            return (IGH_Goo)this.MemberwiseClone();
        }
        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(Building)))
            {
                target = (Q)(object)Value;
                return true;
            }
            else
            {
                return base.CastTo<Q>(ref target);
            }

        }
        public override bool CastFrom(object source)
        {
            if (source is Building a)
            {
                Value = a;
                return true;
            }
            else
            {
                return base.CastFrom(source);
            }
        }
        public override string ToString()
        {
            return "Building";
        }
        public override bool IsValid => Value != null;
        public override string TypeName => "Building";
        public override string TypeDescription => "Here is a Building";
    }
}
