/*
 * Grasshopper goo that wraps an Instance_Unit. The value counts as valid only when the unit has a
 * proxy. It can cast from GH_Unit and to several Grasshopper and Rhino types, trying them in a
 * fixed order. It serializes the unit as its Id, proxy name, insertion node and orientation code,
 * and Read rebuilds the unit from those same keys by looking the proxy up by name.
 */
using Alpha_Build.Kernel;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Grasshopper.Kernel.Types;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Linq;

namespace Alpha_Build.Params
{
    public class GH_CP : GH_Goo<Instance_Unit>
    {
        #region Constructor
        public GH_CP()
            : base()
        {
            // The default holds an Instance_Unit rather than null, so Value is never null after
            // construction. IsValid stays false until that unit has a proxy.
            m_value = new Instance_Unit();
        }
        #endregion      
        #region Access & Properties
        /// <summary>
        /// Dereferences Proxy directly, so this is only usable on a valid value.
        /// </summary>
        public InstanceDefinition Definition => m_value.Proxy.Def;
        public override bool IsValid => m_value?.Proxy != null;
        public override string TypeName => "CPP";
        public override string TypeDescription => "CPP Cell desc";
        public override Instance_Unit Value => m_value;
        #endregion

        /// <summary>
        /// MemberwiseClone is shallow, so the duplicate shares the same Instance_Unit object.
        /// </summary>
        public override IGH_Goo Duplicate() => this.MemberwiseClone() as IGH_Goo;
        public override string ToString() => m_value?.Proxy?.ToString() ?? "CPP";

        Point3d[] Vertexis => m_value.Vertices.ToPoints();
        Point3d[] Corners => m_value.Corners.ToPoints();

        public Point3d[] GetVertexGrips(double offset)
        {
            // The shrink vectors are cycled by the unit's orientation so that entry i lines up
            // with vertex i, then scaled by offset. Each vertex is moved by its matching vector.
            Vector3d[] cycled = QuadCorner.ShrinkVectors.Cycled(m_value.Orientation).ToScaledVectors(offset / 1);
            return Vertexis.Select((p, i) => p + cycled[i]).ToArray();
        }
        #region Casting
        public override bool CastFrom(object source)
        {
            if (source == null)
                return false;
            if (source is GH_Unit a)
            {
                // The GH_Unit's value is taken over directly, so both wrappers refer to the same
                // unit.
                m_value = a.Value;
                return true;
            }
            return base.CastFrom(source);

        }

        public override bool CastTo<TQ>(ref TQ target)
        {
            // The checks run in order and the first match wins. A request for object satisfies
            // this first test, so it receives the Instance_Unit itself.
            if (typeof(TQ).IsAssignableFrom(typeof(Instance_Unit)))
            {
                target = (TQ)(object)(m_value);
                return true;
            }
            if (typeof(TQ).IsAssignableFrom(typeof(Point3d)))
            {
                // A Point3d request gets the unit's Center, while a GH_Point request below gets
                // the bound's location instead.
                target = (TQ)(object)(m_value.Center);
                return true;
            }
            if (typeof(TQ).IsAssignableFrom(typeof(GH_Point)))
            {
                target = (TQ)(object)(new GH_Point(m_value.Bound.Location.ToPoint()));
                return true;
            }
            if (typeof(TQ).IsAssignableFrom(typeof(GH_Unit)))
            {
                target = (TQ)(object)(new GH_Unit(m_value));
                return true;
            }
            if (typeof(TQ).IsAssignableFrom(typeof(GH_QTM)))
            {
                target = (TQ)(object)(new GH_QTM(m_value.Orientation));
                return true;
            }
            if (typeof(TQ).IsAssignableFrom(typeof(GH_Transform)))
            {
                target = (TQ)(object)(new GH_Transform(m_value.GetTransform()));
                return true;
            }
            if (typeof(TQ).IsAssignableFrom(typeof(GH_Integer)))
            {
                target = (TQ)(object)(new GH_Integer(m_value.Id));
                return true;
            }
            if (typeof(TQ).IsAssignableFrom(typeof(GH_Prototype)))
            {
                // A GH_Prototype is built from the proxy's ID, so this branch needs a proxy.
                target = (TQ)(object)(new GH_Prototype(m_value.Proxy.ID));
                return true;
            }


            return base.CastTo(ref target);
        }
        #endregion

        #region Serialization
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // IsRef is always written as false.
            writer.SetBoolean(Termin.IsRef.ToString(), false);
            var cpp = m_value;
            writer.SetInt32(Termin.ID.ToString(), cpp.Id);
            // The Id is written before the proxy check. A unit without a proxy therefore leaves
            // only IsRef and ID written and reports failure.
            if (cpp.Proxy == null) return false;
            writer.SetString(Termin.Name.ToString(), cpp.Proxy.ToString());
            string keytransform = Termin.Transform.ToString();
            XY l = cpp.InsertationNode;
            // Items 0 and 1 hold the insertion node and item 2 holds the orientation's hash code.
            // Read turns item 2 back with an explicit (QTM) cast, so that hash code must be the
            // value the cast expects.
            writer.SetInt32(keytransform, 0, l.X);
            writer.SetInt32(keytransform, 1, l.Y);
            writer.SetInt32(keytransform, 2, cpp.Orientation.GetHashCode());
            return true;
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                int id = reader.GetInt32(Termin.ID.ToString());
                string shape = reader.GetString(Termin.Name.ToString());
                // The proxy is found by the stored name. A name AlphaManager.Of does not know ends
                // the read with false.
                Prototype p = AlphaManager.Of(shape);
                if (p == null) return false;
                string keytransform = Termin.Transform.ToString();
                XY l = new XY(reader.GetInt32(keytransform, 0), reader.GetInt32(keytransform, 1));
                QTM o = (QTM)reader.GetInt32(keytransform, 2);
                m_value = new Instance_Unit(id, l, o, p);
                return true;
            }
            catch (Exception)
            {
                // Missing keys or any other exception during reading give false, and the current
                // value is left unchanged.
                return false;

            }
        }
        #endregion

    }
}
