/*
 * Wraps a Prototype as Grasshopper goo. The prototype is resolved through AlphaManager.Of from a
 * block name, a definition, or an id. Conversions expose the underlying definition's index, id and
 * objects, as well as a box held in BBox. boxform uses that box to build a transform that maps it
 * onto another box. Static helpers list the instance definitions of the active Rhino document.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Alpha_Build.Kernel;
using Alpha_Build.Kernel.Arrangement;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;


#endregion

namespace Alpha_Build.Params
{
    public class GH_Prototype : GH_Goo<Prototype>
    {
        public GH_Prototype(string name)
        {
            Value = AlphaManager.Of(name);
        }
        public GH_Prototype(InstanceDefinition definition)
        {
            Value = AlphaManager.Of(definition.Id);
        }
        public GH_Prototype(Guid id)
        {
            Value = AlphaManager.Of(id);
        }

        /// <summary>
        /// Set from outside rather than derived from Value; it feeds the GH_Box cast and boxform.
        /// </summary>
        public Box BBox { get; set; }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                // Serialization stores only Value.ToString() as the block name, so reading
                // resolves whatever AlphaManager.Of returns for that name at read time.
                Value = AlphaManager.Of(reader.GetString("BlockName"));
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            if (Value == null) return false;
            writer.SetString("BlockName", Value.ToString());
            return true;
        }

        public GH_Prototype() { }

        #region Overrides

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(GH_Integer)))
            {
                target = (Q)(object)new GH_Integer(Value.Def.Index);
                return true;
            }

            if (typeof(Q).IsAssignableFrom(typeof(GH_Guid)))
            {
                target = (Q)(object)new GH_Guid(Value.Def.Id);
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_Box)))
            {
                target = (Q)(object)new GH_Box(BBox);
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_GeometryGroup)))
            {
                var group = new GH_GeometryGroup();
                // Each definition object's geometry is converted to goo and collected into one
                // group.
                var geos = Value.Def.GetObjects().Select((i) => GH_Convert.ToGeometricGoo(i.Geometry));
                group.Objects.AddRange(geos);
                target = (Q)(object)group;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(Prototype)))
            {
                target = (Q)(object)Value;
                return true;
            }
            return base.CastTo<Q>(ref target);
        }

        public override bool CastFrom(object source)
        {
            if (source == null) return false;
            if (source is GH_Unit un)
            {
                // Takes the unit's Proxy prototype.
                Value = un.Value.Proxy;
                return true;
            }
            else if (source is GH_String str)
            {
                try
                {
                    Value = AlphaManager.Of(str.Value);
                    return true;
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            else if (source is Prototype p)
            {
                Value = p;
                return true;
            }

            return base.CastFrom(source);
        }

        public override IGH_Goo Duplicate()
        {
            return MemberwiseClone() as IGH_Goo;
        }

        public override string ToString()
        {
            if (Value == null) return "Invalid Block";
            try
            {
                return Value.ToString();
            }
            catch (Exception e)
            {
                // If ToString throws, the value is cleared so later calls report an invalid block
                // directly.
                Value = null;
            }

            return "Invalid Block";
        }

        public override bool IsValid => Value != null;
        public override string TypeDescription => "Represents a Block ParentID";
        public override string TypeName => "RhinoBlock";

        #endregion

        #region Properties

        /// <summary>
        /// When there is no value, ID is Guid.Empty, Name is an empty string and Index is -1.
        /// </summary>
        public Guid ID => Value?.Def.Id ?? Guid.Empty;

        public string Name => Value?.ToString() ?? "";
        public int Index => Value?.Def.Index ?? -1;

        /// <summary>
        /// Reads RhinoDoc.ActiveDoc on every access, so the list follows whichever document is
        /// active.
        /// </summary>
        public static List<InstanceDefinition> ActiveDefinitions =>
            RhinoDoc.ActiveDoc.InstanceDefinitions.ToList();

        public static List<GH_Prototype> ActiveDefinitionsGoo =>
            ActiveDefinitions.Select((i) => new GH_Prototype(i)).ToList();

        #endregion

        #region Methods

        public static List<String> GetNameList() =>
            RhinoDoc.ActiveDoc.InstanceDefinitions.Select((i) => i.Name).ToList();

        /// <summary>
        /// Maps BBox onto b2. Both planes are moved to their box's first corner, and PlaneToPlane
        /// then carries b1's frame onto b2's. The result is scaled about that corner by the side
        /// ratios. Every side of BBox must be non-zero, because each ratio divides by it.
        /// </summary>
        public Transform boxform(Box b2)
        {
            var b1 = BBox;
            var P1 = b1.Plane;
            P1.Origin = b1.GetCorners()[0];
            var P2 = b2.Plane;
            P2.Origin = b2.GetCorners()[0];
            double[] scales =
            {
                b2.X.Length / b1.X.Length,
                b2.Y.Length / b1.Y.Length,
                b2.Z.Length / b1.Z.Length
            };
            // In Rhino, A * B applies B first, so the plane change happens before the scaling. For
            // example, a 2×2×2 BBox and a 4×2×1 target give scales 2, 1 and 0.5.
            return Transform.Scale(P2, scales[0], scales[1], scales[2]) * Transform.PlaneToPlane(P1, P2);
        }

        #endregion
    }
}
