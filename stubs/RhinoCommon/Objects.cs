// Stand-in for RhinoCommon (Rhino is a CAD host these machines lack): document objects, block definitions, layers and attributes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;
using Rhino.Runtime;

namespace Rhino.DocObjects
{
    /// <summary>
    /// Mimics RhinoCommon's document-side types: object type flags, table components with an id and
    /// index, block definitions holding their objects, layers, attributes, and document objects.
    /// RhinoObject.Create gives an InstanceObject when the geometry is a block reference, so
    /// callers can build and inspect a document without the host.
    /// </summary>
    [Flags]
    public enum ObjectType : uint
    {
        None = 0,
        Point = 1,
        Curve = 4,
        Surface = 8,
        Brep = 0x10,
        Mesh = 0x20,
        InstanceReference = 0x1000,
        AnyObject = 0xFFFFFFFF
    }

    public class ObjectEnumeratorSettings
    {
        public ObjectType ObjectTypeFilter { get; set; } = ObjectType.AnyObject;
    }

    /// <summary>A component of a document table: id, index in its table and name.</summary>
    public abstract class ModelComponent : CommonObject
    {
        public Guid Id { get; internal set; } = Guid.NewGuid();
        public int Index { get; internal set; } = -1;
        public virtual string Name { get; set; }
    }
}

namespace Rhino.Geometry
{
    public class InstanceDefinitionGeometry : Rhino.DocObjects.ModelComponent
    {
        public string Description { get; set; } = "";
    }
}

namespace Rhino.DocObjects
{
    /// <summary>A block definition of a document: its objects are kept in definition space.</summary>
    public class InstanceDefinition : InstanceDefinitionGeometry
    {
        internal RhinoObject[] Objects = new RhinoObject[0];
        internal InstanceDefinition() { }

        /// <summary>The definition's own objects (not copies).</summary>
        public RhinoObject[] GetObjects() => Objects.ToArray();

        public override string ToString() => Name;
    }

    public class Layer : ModelComponent
    {
        public Color Color { get; set; } = Color.Black;
        public double PlotWeight { get; set; }
        public Guid ParentLayerId { get; set; } = Guid.Empty;
        public bool IsVisible { get; set; } = true;
        public bool IsDeleted { get; internal set; }
        public override string ToString() => Name;
    }

    public class ObjectAttributes : CommonObject
    {
        public int LayerIndex { get; set; }
        public string Name { get; set; }
        public ObjectAttributes Duplicate() => (ObjectAttributes)Clone();
    }

    public class RhinoObject : ModelComponent
    {
        internal bool Selected;

        internal RhinoObject(RhinoDoc doc, GeometryBase geometry, ObjectAttributes attributes)
        {
            Document = doc;
            Geometry = geometry;
            Attributes = attributes ?? new ObjectAttributes();
        }

        internal static RhinoObject Create(RhinoDoc doc, GeometryBase geometry, ObjectAttributes attributes)
            => geometry is InstanceReferenceGeometry
                ? new InstanceObject(doc, geometry, attributes)
                : new RhinoObject(doc, geometry, attributes);

        public RhinoDoc Document { get; }

        /// <summary>The object's own geometry and attributes (changes show in the document).</summary>
        public GeometryBase Geometry { get; internal set; }
        public ObjectAttributes Attributes { get; set; }

        public override string Name
        {
            get => Attributes.Name;
            set => Attributes.Name = value;
        }

        public ObjectType ObjectType => Geometry.ObjectType;

        public GeometryBase DuplicateGeometry() => Geometry.Duplicate();

        /// <summary>Selects or unselects; gives the number of objects whose state is now as asked (0 or 1).</summary>
        public int Select(bool on)
        {
            Selected = on;
            return 1;
        }
    }

    public class InstanceObject : RhinoObject
    {
        internal InstanceObject(RhinoDoc doc, GeometryBase geometry, ObjectAttributes attributes) : base(doc, geometry, attributes) { }

        public Transform InstanceXform => ((InstanceReferenceGeometry)Geometry).Xform;
        public Point3d InsertionPoint => InstanceXform * Point3d.Origin;

        public InstanceDefinition InstanceDefinition
            => (Document ?? RhinoDoc.ActiveDoc)?.InstanceDefinitions.FindId(((InstanceReferenceGeometry)Geometry).ParentIdefId);
    }

    /// <summary>A picked object.</summary>
    public class ObjRef
    {
        private readonly RhinoObject obj;
        public ObjRef(RhinoObject rhinoObject) { obj = rhinoObject; }
        public RhinoObject Object() => obj;
    }

    public class ConstructionPlane
    {
        public double GridSpacing { get; set; } = 1.0;
        public double SnapSpacing { get; set; } = 1.0;
        internal ConstructionPlane Copy() => (ConstructionPlane)MemberwiseClone();
    }

    public class RhinoObjectEventArgs : EventArgs
    {
        internal RhinoObjectEventArgs(RhinoObject o) { TheObject = o; }
        public RhinoObject TheObject { get; }
    }
}
