/*
 * Lets a QTM value travel through Grasshopper and converts it to and from integers and transforms.
 * An integer cast gives the value's hash code, and an integer cast back picks an entry of
 * QTM.Collection. A transform goes through XFromAdapter in both directions: ToTransForm builds the
 * matrix, and Compact reduces a matrix to a QTM. An unrecognized type falls through to the base
 * cast.
 */
using Alpha_Build.Kernel.Primitive;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace Alpha_Build.Params
{
    // Grasshopper QTM structure Wrapper class
    public class GH_QTM : GH_Goo<QTM>
    {
        
        /// <summary>
        /// A new wrapper starts at QTM.Undefined, not null, so ToString and the casts have a value
        /// to use.
        /// </summary>
        public GH_QTM() { m_value = QTM.Undefined; }
        public GH_QTM(QTM x) { m_value = x; }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(QTM)))
            {
                target = (Q)(object)m_value;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_Integer)))
            {
                // GetHashCode is also the number GH_Unit.Write stores for an orientation, and
                // GH_Unit.Read turns it back with an explicit QTM cast.
                target = (Q)(object)new GH_Integer(m_value.GetHashCode());
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_Transform)))
            {
                target = (Q)(object)new GH_Transform(XFromAdapter.ToTransForm(m_value));
                return true;
            }
            return base.CastTo<Q>(ref target);
        }

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case QTM qTM:
                    m_value = qTM ; return true;
                case GH_Integer gH_Integer when gH_Integer.Value >= 0:
                    // The modulo keeps any integer inside the eight entries of the collection, so
                    // 11 maps to entry 3. A negative integer has no entry and goes to the base cast,
                    // which fails.
                    m_value = QTM.Collection[gH_Integer.Value % 8]; return true;
                case GH_Transform gH_Transform:
                    // Compact reduces any transform to a single QTM, so parts of the matrix that a
                    // QTM cannot hold are dropped.
                    m_value = new XFromAdapter(gH_Transform.Value).Compact; return true;
            }
            return base.CastFrom(source);

        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the copy holds the same QTM value.
        /// </summary>
        public override IGH_Goo Duplicate() { return (IGH_Goo)MemberwiseClone(); }

        public override string ToString() => m_value.ToString();

        /// <summary>
        /// Every instance reports itself valid, including one that still holds QTM.Undefined.
        /// </summary>
        public override bool IsValid => true;

        public override string TypeName => "QTM";

        public override string TypeDescription => "Here is an QTM";

    }

    
}
