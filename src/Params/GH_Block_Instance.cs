/*
 * Wraps a Rhino block instance as Grasshopper geometric goo, either detached (a definition id plus
 * a transform held in m_value) or referenced through the id of an InstanceObject in a document.
 * The parent definition is fetched lazily through DEF and cached, and the box, scale, preview and
 * most casts come from that definition's box and the instance transform. Baking adds a new
 * instance object; Insert does the same and then adopts the new object's id and geometry.
 * Assigning Value through the setter drops both the reference id and the cached definition.
 */
#region Usings

using System;
using System.Linq;
using Alpha_Build.Kernel;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

#endregion

namespace Alpha_Build.Params
{
    public sealed class GH_Block_Instance : GH_GeometricGoo<InstanceReferenceGeometry>, IGH_BakeAwareData, IGH_PreviewData
    {
        #region Field Variables

        /// <summary>
        /// Filled on the first read of DEF and cleared whenever Value is assigned through its
        /// setter.
        /// </summary>
        private GH_BlockDef _definition;

        /// <summary>
        /// World XY moved by the instance transform, set only by the definition-id constructor;
        /// every other path leaves it at world XY.
        /// </summary>
        public Plane BASE { get; } = Plane.WorldXY;

        /// <summary>
        /// Guid.Empty means the instance is detached and exists only in m_value.
        /// </summary>
        public override Guid ReferenceID { get; set; } = Guid.Empty;

        private ObjectAttributes Attribute = new ObjectAttributes();

        /// <summary>
        /// Two identical unit boxes: Bb serves the vector cast and InitBox serves GetScale. Box is
        /// a struct, so each use copies it into a local before transforming, and the static boxes
        /// stay unit boxes.
        /// </summary>
        static Interval U = new Interval(0,1);
        static Box Bb = new Box(Plane.WorldXY, U, U, U);
        static Interval UNIT = new Interval(0, 1);
        static Box InitBox = new Box(Plane.WorldXY, UNIT, UNIT, UNIT);

        /// <summary>
        /// Set only by the definition-id constructor, as an empty string when the attributes or
        /// their name are null.
        /// </summary>
        public string Name;

        #endregion

        #region Constructors

        public GH_Block_Instance()
        {
            m_value = null;
        }

        public GH_Block_Instance(InstanceReferenceGeometry i)
        {
            m_value = i;
        }

        /// <summary>
        /// Builds a detached instance with no reference id; BASE becomes world XY carried through
        /// the same transform.
        /// </summary>
        public GH_Block_Instance(Guid defId, ObjectAttributes att, Transform transform)
        {
            m_value = new InstanceReferenceGeometry(defId, transform);
            Name = att?.Name??"";
            var plane = Plane.WorldXY;
            plane.Transform(transform);
            BASE = plane;
        }

        /// <summary>
        /// The instance keeps the document object's id as its reference; m_value is null if that
        /// object's geometry is not an InstanceReferenceGeometry.
        /// </summary>
        public GH_Block_Instance(InstanceObject i)
        {
            ReferenceID = i.Id;
            m_value = i.Geometry as InstanceReferenceGeometry;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The definition wrapper is created on first use from the parent definition id and then
        /// cached until Value is replaced.
        /// </summary>
        public GH_BlockDef DEF => _definition ?? (_definition = new GH_BlockDef(Value.ParentIdefId));
       

        public Transform Xform => Value.Xform;

        /// <summary>
        /// The point where the instance transform puts the world origin. When Value is null, the
        /// lifted multiplication yields null and the result falls back to Point3d.Unset.
        /// </summary>
        public Point3d Anchor => (Value?.Xform * Point3d.Origin) ?? Point3d.Unset;
        public override bool IsValid => Value != null;
        public override BoundingBox Boundingbox => GetBox().BoundingBox;
        public override string TypeDescription => "Represents an Instance Reference";
        public override string TypeName => "Rhino-Block";
        /// <summary>
        /// Compares the three GetScale lengths as exact doubles, so 1.0 against 0.9999999 counts as
        /// non-uniform.
        /// </summary>
        public bool IsUniform
        {
            get
            {
                var scale = GetScale();
                return scale.X == scale.Y && scale.Y == scale.Z;
            }
        }

        /// <summary>
        /// Setting Value drops the document reference and the cached definition.
        /// </summary>
        public override InstanceReferenceGeometry Value
        {
            get => m_value;
            set
            {
                m_value = value;
                ReferenceID = Guid.Empty;
                _definition = null;
            }
        }
        public override bool IsGeometryLoaded => m_value != null;

        #endregion

        #region Methods

        /// <summary>
        /// Adds a new instance of the parent definition at this transform. Any exception returns
        /// false with Guid.Empty, and the new id is not stored as ReferenceID.
        /// </summary>
        public bool BakeGeometry(RhinoDoc doc, ObjectAttributes att, out Guid obj_guid)
        {
            try
            {
                obj_guid = doc.Objects.AddInstanceObject(DEF.Index, this.Xform, att);
            }
            catch (Exception e)
            {
                obj_guid = Guid.Empty;
                return false;
            }
            return true;
        }

        public void DrawViewportWires(GH_PreviewWireArgs args)
        {
            if (!IsValid) return;
            // Each definition object's geometry is duplicated before transforming so the
            // definition itself is not moved; only curves are drawn.
            DEF.Value.GetObjects()
                .Select((i) => i.DuplicateGeometry())
                .Where((i) => i is Curve)
                .Select((u) =>
                {
                    var curve = (Curve)u;
                    curve.Transform(Xform);
                    return curve;
                })
                .ToList()
                .ForEach((i) => { args.Pipeline.DrawCurve(i, args.Color); });
            args.Pipeline.DrawPoints(GetBox().GetCorners(), PointStyle.ControlPoint, args.Thickness, args.Color);
        }

        public void DrawViewportMeshes(GH_PreviewMeshArgs args)
        {
        }

        public BoundingBox ClippingBox => Boundingbox;

        public override object ScriptVariable()
        {
            return m_value;
        }

        /// <summary>
        /// Transforms a unit box and reads back its edge lengths, so a transform scaling by 2, 3
        /// and 1 gives (2, 3, 1).
        /// </summary>
        public Vector3d GetScale()
        {
            var box = InitBox;
            box.Transform(Xform);
            return new Vector3d(box.X.Length, box.Y.Length, box.Z.Length);
        }

        /// <summary>
        /// The definition box moved into world space; Boundingbox and ClippingBox come from it.
        /// </summary>
        public Box GetBox()
        {
            if (!IsValid) return Rhino.Geometry.Box.Empty;
            var x = DEF.BBox;
            x.Transform(Xform);
            return x;
        }

        /// <summary>
        /// Branches are tested in order and the first match wins, so a request for a shared base
        /// type such as IGH_Goo gets the GH_Guid result.
        /// </summary>
        public override bool CastTo<TQ>(ref TQ target)
        {
            if (typeof(TQ).IsAssignableFrom(typeof(GH_Guid)))
            {
                target = (TQ)(object)new GH_Guid(ReferenceID);
                return true;
            }

            if (typeof(TQ).IsAssignableFrom(typeof(GH_Transform)))
            {
                target = (TQ)(object)new GH_Transform(Value.Xform);
                return true;
            }

            if (typeof(TQ).IsAssignableFrom(typeof(GH_BlockDef)))
            {
                target = (TQ)(object)DEF;
                return true;
            }

            if (typeof(TQ).IsAssignableFrom(typeof(GH_Point)))
            {
                target = (TQ)(object)new GH_Point(Value.Xform * Rhino.Geometry.Point3d.Origin);
                return true;
            }

            if (typeof(TQ).IsAssignableFrom(typeof(GH_Plane)))
            {
                var plane = Rhino.Geometry.Plane.WorldXY;
                plane.Transform(Value.Xform);
                target = (TQ)(object)new GH_Plane(plane);
                return true;
            }

            if (typeof(TQ).IsAssignableFrom(typeof(GH_Number)))
            {
                // Gives the X scale only; IsUniform tells whether it holds for all three axes.
                target = (TQ)(object)new GH_Number(GetScale().X);
                return true;
            }

            if (typeof(TQ).IsAssignableFrom(typeof(GH_Integer)))
            {
                target = (TQ)(object)new GH_Integer(DEF.Index);
                return true;
            }

            if (typeof(TQ).IsAssignableFrom(typeof(GH_Boolean)))
            {
                target = (TQ)(object)new GH_Boolean(IsUniform);
                return true;
            }

            // Vector targets get the three transformed unit-box edge lengths; if the transform
            // fails, the base conversion is used instead.
            if (typeof(TQ).IsAssignableFrom(typeof(GH_Number)) || typeof(TQ).IsAssignableFrom(typeof(GH_Vector)))
            {
                var box = Bb;
                if (!box.Transform(Value.Xform))
                    return base.CastTo(ref target);
                if (typeof(TQ).IsAssignableFrom(typeof(GH_Number)))
                {
                    target = (TQ)(object)new GH_Number(box.X.Length);
                    return true;
                }

                target = (TQ)(object)new GH_Vector(new Vector3d(
                    box.X.Length,
                    box.Y.Length,
                    box.Z.Length));
                return true;
            }

            return base.CastTo(ref target);
        }

        /// <summary>
        /// A bare Guid sets only the reference, while a GH_Guid also loads geometry through the
        /// base parameterless LoadGeometry. Both assign ReferenceID directly, so the cached
        /// definition is kept.
        /// </summary>
        public override bool CastFrom(object source)
        {
            if (source == null) return false;
            if (source is Guid id)
            {
                try
                {
                    ReferenceID = id;
                    return true;
                }
                catch (Exception e)
                {
                    return false;
                }
            }

            if (source is GH_Guid gid)
            {
                try
                {
                    ReferenceID = gid.Value;
                    LoadGeometry();
                    return true;
                }
                catch (Exception e)
                {
                    return false;
                }
            }

            if (source is InstanceObject ins)
            {
                InitByObject(ins);
                return true;
            }

            return base.CastFrom(source);
        }

        private void InitByObject(InstanceObject i)
        {
            ReferenceID = i.Id;
            m_value = i.Geometry as InstanceReferenceGeometry;
        }

        /// <summary>
        /// The copy is shallow: it shares the geometry, the attributes and the cached definition
        /// with this instance.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            return MemberwiseClone() as IGH_Goo;
        }

        public override IGH_GeometricGoo DuplicateGeometry()
        {
            return MemberwiseClone() as IGH_GeometricGoo;
        }

        public override BoundingBox GetBoundingBox(Transform xform)
        {
            return Value.GetBoundingBox(xform);
        }

        /// <summary>
        /// The result wraps a transformed shallow duplicate without a ReferenceID, so it is
        /// detached and this goo stays as it was.
        /// </summary>
        public override IGH_GeometricGoo Transform(Transform xform)
        {
            var geo = (Value.DuplicateShallow() as InstanceReferenceGeometry);
            geo.Transform(xform);
            return new GH_Block_Instance(geo);
        }

        public override IGH_GeometricGoo Morph(SpaceMorph xmorph)
        {
            return new GH_Box();
        }

        public override string ToString()
        {
            // A filled square marks a referenced instance and a hollow one a detached instance. If
            // the name lookup throws, Value is cleared, which also drops the reference.
            if (Value == null) return "[Invalid Instance]";
            try
            {
                return (IsReferencedGeometry ? "▪ " : "▫ ") + DEF.Name;
            }
            catch (Exception e)
            {
                Value = null;
            }

            return "Invalid Instance";
        }

        public Guid BakeGeometry(RhinoDoc doc)
        {
            BakeGeometry(doc, Attribute, out var x);
            return x;
        }

        /// <summary>
        /// Unlike BakeGeometry, keeps the added object's id as ReferenceID and then reloads m_value
        /// from that object.
        /// </summary>
        public void Insert(RhinoDoc doc)
        {
            var table = doc.Objects;
            ReferenceID = table.AddInstanceObject(DEF.Index, Xform, Attribute);
            LoadGeometry(doc);
        }

        /// <summary>
        /// Returns false when the id is missing, the object is not an instance object, or the
        /// lookup throws; on success only m_value changes.
        /// </summary>
        public override bool LoadGeometry(RhinoDoc doc)
        {
            try
            {
                if (doc.Objects.FindId(ReferenceID) is InstanceObject ins)
                    m_value = ins.Geometry as InstanceReferenceGeometry;
                else
                    return false;
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        public override void ClearCaches()
        {
        }

        /// <summary>
        /// A referenced instance saves only its id; after reading, the geometry must be reloaded
        /// from the document. One without a reference saves its definition id and transform.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetGuid("RefID", ReferenceID);
            // A detached instance without geometry writes only its empty RefID.
            if (ReferenceID != Guid.Empty || m_value == null) return true;
            writer.SetGuid("DefID", m_value.ParentIdefId);
            var x = m_value.Xform;
            // The matrix is written row-major, so index 3 is M03 (the X translation) and index 12
            // is M30; Read rebuilds it from the same indices.
            var m = new[] { x.M00, x.M01, x.M02, x.M03, x.M10, x.M11, x.M12, x.M13, x.M20, x.M21, x.M22, x.M23, x.M30, x.M31, x.M32, x.M33 };
            for (int i = 0; i < m.Length; i++) writer.SetDouble("Xform", i, m[i]);
            return true;
        }
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                ReferenceID = reader.GetGuid("RefID");
                // DefID exists only in data written for a detached instance; otherwise m_value
                // keeps its current value.
                if (reader.ItemExists("DefID"))
                {
                    double m(int i) => reader.GetDouble("Xform", i);
                    var x = new Transform
                    {
                        M00 = m(0), M01 = m(1), M02 = m(2), M03 = m(3), M10 = m(4), M11 = m(5), M12 = m(6), M13 = m(7),
                        M20 = m(8), M21 = m(9), M22 = m(10), M23 = m(11), M30 = m(12), M31 = m(13), M32 = m(14), M33 = m(15)
                    };
                    m_value = new InstanceReferenceGeometry(reader.GetGuid("DefID"), x);
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        #endregion
    }
}
