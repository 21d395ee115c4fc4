/*
 * Grasshopper goo that wraps a Rhino block definition, together with a box enclosing the geometry
 * of all its objects. Every construction, Read and CastFrom path goes through an Initialaze
 * overload, which sets Value and then recomputes BBox. Only the block name is written to a file,
 * so reading resolves the definition again by name. Casts expose the index, id, box or a group of
 * the object geometries, and boxform maps the stored box onto another box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rhino.DocObjects;
using Grasshopper.Kernel.Types;
using Alpha_Build.Kernel;
using Grasshopper.Kernel;

namespace Alpha_Build.Params
{
    public sealed class GH_BlockDef : GH_Goo<InstanceDefinition>
    {
        public GH_BlockDef(string name) => Initialaze(name);
        public GH_BlockDef(InstanceDefinition definition) => Initialaze(definition);
        /// <summary>
        /// When Value is set directly, the box is still computed again.
        /// </summary>
        private void Initialaze(InstanceDefinition def)
        {
            Value = def;
            Initialaze();
        }
        /// <summary>
        /// If the id lookup gives null, the method returns before the box is computed, so BBox
        /// keeps its earlier value.
        /// </summary>
        private void Initialaze(Guid id)
        {
            Value = AlphaManager.Definition(id);
            if (Value == null) return;
            Initialaze();
        }
        public GH_BlockDef(Guid id) => Initialaze(id);
        /// <summary>
        /// Starts from an unset box and unions in each object's bounding box. The result is a
        /// world-aligned Box around the whole definition.
        /// </summary>
        private void Initialaze()
        {
            var globalbox = Rhino.Geometry.BoundingBox.Unset;
            foreach (var p in Value.GetObjects())
            {
                var box = p.Geometry.GetBoundingBox(true);
                globalbox.Union(box);
            }
            this.BBox = new Rhino.Geometry.Box(globalbox);
        }
        /// <summary>
        /// Sets m_value, the field behind Value, from the name lookup and then recomputes the box.
        /// </summary>
        private void Initialaze(string name)
        {
            m_value = AlphaManager.Definition(name);
            Initialaze();
        }
        #region Properties
        public Rhino.Geometry.Box BBox { get; set; }
        #endregion
        #region Implementation of the input output pattern
        /// <summary>
        /// Any exception thrown while looking up or measuring the stored name is turned into a
        /// false return.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                Initialaze(reader.GetString("BlockName"));
                return true;
            }
            catch (Exception) { return false; }
        }
        /// <summary>
        /// Writes nothing and reports failure when no definition is held.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            if (Value == null) return false;
            writer.SetString("BlockName" , Value.Name);
            return true;
        }
        #endregion
        #region Construction


        public GH_BlockDef() { }
        #endregion
        #region Casting methods
        /// <summary>
        /// Checks run in order, and IsAssignableFrom also matches base types. A target such as
        /// IGH_Goo or object therefore takes the first branch and gets the integer index.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(GH_Integer))) {
                target = (Q)(object)new GH_Integer(Value.Index);
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_Guid)))
            {
                target = (Q)(object)new GH_Guid(Value.Id);
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(Grasshopper.Kernel.Types.GH_Box)))
            {
                target = (Q)(object)new Grasshopper.Kernel.Types.GH_Box(this.BBox);
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_GeometryGroup)))
            {
                var group = new GH_GeometryGroup();
                // Each object's geometry is converted to geometric goo in the definition's object
                // order.
                var geos = Value.GetObjects().Select(i => GH_Convert.ToGeometricGoo(i.Geometry));
                group.Objects.AddRange(geos);
                target = (Q)(object)group;
                return true;

            }
            return base.CastTo(ref target);
        }

        /// <summary>
        /// A null source fails at once. A GH_String is treated as a block name, and a lookup that
        /// throws gives false.
        /// </summary>
        public override bool CastFrom(object source)
        {
            if (source == null) return false;
            if (source is GH_String str)
            {
                try { Initialaze(str.Value); } catch (Exception) { return false; }
                return true;
            }
            else if (source is GH_Block_Instance)
            {
            }
            else if (source is GH_BlockDef other && other.Value != null)
            {
                // Another wrapper gives its definition, and the box is computed again from it.
                Initialaze(other.Value);
                return true;
            }

            // Any other goo, a GH_Block_Instance among them, is no GH_BlockDef, so the cast below
            // yields null and this returns false.
            if (!(source is IGH_Goo)) return base.CastFrom(source);

            Value = (source as GH_BlockDef)?.Value;
            return Value != null;

        }

        /// <summary>
        /// This is a shallow copy. Both wrappers share the same InstanceDefinition, and the Box
        /// struct is copied.
        /// </summary>
        public override IGH_Goo Duplicate() => this.MemberwiseClone() as IGH_Goo;
        #endregion
        #region Methods
        public override string ToString()
        {
            if (Value != null)
            {
                // If reading the name throws, Value is cleared, and the wrapper turns invalid from
                // then on.
                try { return Value.Name; }
                catch (Exception) { Value = null; }
            }
            return "Invalid Block";
        }
        #region Properties override
        public override bool IsValid => Value != null;

        public override string TypeDescription => "Represents a Block Definition";

        public override string TypeName => "RhinoBlock";
        #endregion

        #region Properties
        /// <summary>
        /// These fall back to an empty Guid, an empty string or -1 when no definition is held.
        /// </summary>
        public Guid ID => Value?.Id ?? Guid.Empty;
        public string Name => Value?.Name ?? "";
        public int Index => Value?.Index ?? -1;
        #endregion
        #endregion
        #region Scripting Variable
        /// <summary>
        /// Scripts receive the raw InstanceDefinition rather than the wrapper.
        /// </summary>
        public override object ScriptVariable()
        {
            return m_value;
        }
        #endregion
        #region Scale
        /// <summary>
        /// Moves the block box onto b2 plane to plane, with each origin at its box's first corner.
        /// It then scales about b2's plane by the ratio of axis lengths. For example, if BBox has X
        /// length 2 and b2 has X length 6, the X factor is 3. In the product, PlaneToPlane is
        /// applied first.
        /// </summary>
        public Rhino.Geometry.Transform boxform(Rhino.Geometry.Box b2)
        {
            var b1 = BBox;
            var p1 = b1.Plane;
            p1.Origin = b1.GetCorners()[0];

            var p2 = b2.Plane;
            p2.Origin = b2.GetCorners()[0];
            var s1 = new double[3];
            s1[0] = b2.X.Length / b1.X.Length;
            s1[1] = b2.Y.Length / b1.Y.Length;
            s1[2] = b2.Z.Length / b1.Z.Length;
            return Rhino.Geometry.Transform.Scale(p2, s1[0], s1[1] , s1[2]) * (Rhino.Geometry.Transform.PlaneToPlane(p1, p2));
        }
        #endregion
    }
}
