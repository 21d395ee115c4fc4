/*
 * Wraps a Proxy_Unit resolved through ProxyServer from a block name, an instance definition or a
 * Guid, as Grasshopper goo. Serialization stores the unit's ToString() under "BlockName", and Read
 * resolves that text through ProxyServer.Of again. Casts expose the definition's index, id,
 * geometry or the stored box, and boxform maps the stored box onto another box. Param_Proxy lets
 * the user pick block instances in Rhino and turns each distinct definition into one GH_Proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Grasshopper.Kernel.Types;
using Rhino.DocObjects;
using Rhino.Geometry;
using Alpha_Build.Kernel;
using Alpha_Build.Kernel.Arrangement;
using Rhino.Input;


namespace Alpha_Build.Params
{
    public class GH_Proxy : GH_Goo<Proxy_Unit>
    {
        public GH_Proxy(string name) => this.m_value = ProxyServer.Of(name);
        public GH_Proxy(InstanceDefinition definition) => m_value = ProxyServer.Of(definition.Id);
        public GH_Proxy(Guid id) => m_value = ProxyServer.Of(id);
        /// <summary>
        /// No constructor or cast in this class assigns BBox, so the GH_Box cast and boxform read
        /// whatever box a caller set beforehand.
        /// </summary>
        public Box BBox { get; set; }
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try 
            {
                // If lookup by the stored name throws, the exception is swallowed and Read reports
                // failure, leaving m_value as it was.
                m_value = ProxyServer.Of(reader.GetString("BlockName"));
                return true;
            }
            catch (Exception e) { return false; } 
        }
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            if (m_value == null) return false;
            writer.SetString("BlockName", m_value.ToString());
            return true;
        }
        public GH_Proxy() { }
        public override bool CastTo<Q>(ref Q target)
        {

            // Branch order matters because the checks use IsAssignableFrom: a broad target such as
            // IGH_Goo or object already matches the GH_Integer branch and receives the definition
            // index.
            if (typeof(Q).IsAssignableFrom(typeof(GH_Integer)))
            {
                target = (Q)(object)new GH_Integer(Value.Def.Index);
                return true;
            }
            else if (typeof(Q).IsAssignableFrom(typeof(GH_Guid)))
            {
                target = (Q)(object)new GH_Guid(Value.Def.Id);
                return true;
            }
            else if (typeof(Q).IsAssignableFrom(typeof(GH_Box)))
            {
                target = (Q)(object)new GH_Box(BBox);
                return true;
            }
            else if (typeof(Q).IsAssignableFrom(typeof(GH_GeometryGroup)))
            {
                GH_GeometryGroup group = new GH_GeometryGroup();
                // Every object in the definition contributes its geometry, converted to goo, to
                // one group.
                group.Objects.AddRange(Value.Def.GetObjects().Select(i => Grasshopper.Kernel.GH_Convert.ToGeometricGoo(i.Geometry)));
                target = (Q)(object)group;
                return true;
            }
            else if (typeof(Q).IsAssignableFrom(typeof(Proxy_Unit)))
            {
                target = (Q)(object)m_value;
                return true;
            }
            else return base.CastTo(ref target);
        }
        public override bool CastFrom(object source)
        {
            if (source == null) return false;
            if (source is GH_Unit)
            {
                // A GH_Unit is reduced to the proxy it carries.
                m_value = ((GH_Unit)source).Value.Proxy;
                return true;
            }
            else if (source is GH_String)
            {
                try
                {
                    m_value = ProxyServer.Of(((GH_String)source).Value);
                    return true;
                }
                catch (Exception e) { return false; }
            }
            else if (source is Proxy_Unit)
            {
                m_value = source as Proxy_Unit;
                return true;
            }
            else return base.CastFrom(source);
        }
        /// <summary>
        /// MemberwiseClone gives a shallow copy, so the duplicate shares the same Proxy_Unit
        /// instance while BBox, a struct, is copied.
        /// </summary>
        public override IGH_Goo Duplicate() => MemberwiseClone() as IGH_Goo;
        public override string ToString()
        {
            if (Value == null) return "Invalid Block";
            // If formatting throws, Value is cleared so later IsValid checks return false.
            try { return Value.ToString(); }
            catch (Exception e) { Value = null; return "Invalid Block"; }
        }
        public override bool IsValid => Value != null;
        public override string TypeDescription => "Represents a Block ParentID";
        public override string TypeName => "RhinoBlock";
        /// <summary>
        /// Without a value these accessors return Guid.Empty, an empty name and index -1 instead of
        /// throwing.
        /// </summary>
        public Guid ID => Value?.Def.Id ?? Guid.Empty;
        public string Name => Value?.ToString() ?? "";
        public int Index => Value?.Def.Index ?? -1;
        public static List<InstanceDefinition> ActiveDefinitions => Rhino.RhinoDoc.ActiveDoc.InstanceDefinitions.ToList();
        public static List<GH_Proxy> ActiveDefinitionsGoo => ActiveDefinitions.Select(i => new GH_Proxy(i)).ToList();
        public static List<string> GetNameList() => Rhino.RhinoDoc.ActiveDoc.InstanceDefinitions.Select(i => i.Name).ToList();

        /// <summary>
        /// The right-hand transform applies first: PlaneToPlane moves corner 0 of BBox onto corner
        /// 0 of b2, then each axis is scaled about b2's corner; if BBox is 2 long in X and b2 is 6,
        /// the X factor is 6 / 2 = 3.
        /// </summary>
        public Transform boxform(Box b2)
        {
            Box b1 = this.BBox;
            Plane p1 = b1.Plane;
            p1.Origin = b1.GetCorners()[0];
            Plane p2 = b2.Plane;
            p2.Origin = b2.GetCorners()[0];
            double[] scale = new double[3] { b2.X.Length / b1.X.Length, b2.Y.Length / b1.Y.Length, b2.Z.Length / b1.Z.Length };
            return Transform.Scale(p2, scale[0], scale[1], scale[2]) * Transform.PlaneToPlane(p1,p2);
        }

    }
    public class Param_Proxy : AlphaParam<GH_Proxy>
    {
        public Param_Proxy() : base("RefCell") { }
        public override Guid ComponentGuid => new Guid("{A3400981-251B-4CD6-B8DB-C2C531B845F9}");
        protected override Grasshopper.Kernel.GH_GetterResult Prompt_Singular(ref GH_Proxy value)
        {
            // Picking nothing or cancelling leaves b null, and the null-conditional call then
            // yields a cancel result.
            RhinoGet.GetOneObject("Select a RhinoBlock object", true, ObjectType.InstanceReference, out ObjRef b);
            InstanceObject blk = b?.Object() as InstanceObject;
            if (blk == null) return Grasshopper.Kernel.GH_GetterResult.cancel;
            value = new GH_Proxy(blk.InstanceDefinition);
            return Grasshopper.Kernel.GH_GetterResult.success;
        }
        protected override Grasshopper.Kernel.GH_GetterResult Prompt_Plural(ref List<GH_Proxy> values)
        {
            RhinoGet.GetMultipleObjects("Select some RhinoBlock objects", true, ObjectType.InstanceReference, out ObjRef[] obj);
            // A cancelled multi-pick gives a null array, which is reported as cancel.
            if (obj == null) return Grasshopper.Kernel.GH_GetterResult.cancel;
            var blocks = obj.Select(i => i.Object()).Cast<InstanceObject>().ToList();
            // Grouping by definition removes duplicates, so selecting three instances of one block
            // yields a single proxy.
            var definitions = blocks.GroupBy(i => i.InstanceDefinition).Select(i => i.Key).ToList();
            values = definitions.Select(i => new GH_Proxy(i)).ToList();
            return Grasshopper.Kernel.GH_GetterResult.success;
        }
    }
}
