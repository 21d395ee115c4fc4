// Stand-in for Grasshopper (the host that loads the plug-in): goo base types, bake and preview interfaces.
using System;
using System.Drawing;
using GH_IO.Serialization;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo : GH_ISerializable
    {
        bool IsValid { get; }
        string TypeName { get; }
        string TypeDescription { get; }
        IGH_Goo Duplicate();
        string ToString();
        bool CastFrom(object source);
        bool CastTo<Q>(ref Q target);
        object ScriptVariable();
    }

    public interface IGH_GeometricGoo : IGH_Goo
    {
        BoundingBox Boundingbox { get; }
        BoundingBox GetBoundingBox(Transform xform);
        IGH_GeometricGoo DuplicateGeometry();
        IGH_GeometricGoo Transform(Transform xform);
        IGH_GeometricGoo Morph(SpaceMorph xmorph);
        Guid ReferenceID { get; set; }
        bool IsReferencedGeometry { get; }
        bool IsGeometryLoaded { get; }
        bool LoadGeometry();
        bool LoadGeometry(RhinoDoc doc);
        void ClearCaches();
    }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected T m_value;

        protected GH_Goo() { }
        protected GH_Goo(T internal_data) { m_value = internal_data; }

        public virtual T Value { get => m_value; set => m_value = value; }

        public abstract bool IsValid { get; }
        public abstract string TypeName { get; }
        public abstract string TypeDescription { get; }
        public abstract IGH_Goo Duplicate();
        public abstract override string ToString();

        /// <summary>Takes a T, or the script value of another goo when that is a T.</summary>
        public virtual bool CastFrom(object source)
        {
            // Grasshopper's base CastFrom returns false for every source. This stub's version
            // accepts a T, or another goo's script value when that is a T, and several standard
            // goo types fall back on it.
            if (source is T value) { m_value = value; return true; }
            if (source is IGH_Goo goo && goo.ScriptVariable() is T inner) { m_value = inner; return true; }
            return false;
        }

        /// <summary>Hands out the value when it is a Q.</summary>
        public virtual bool CastTo<Q>(ref Q target)
        {
            if (m_value is Q q) { target = q; return true; }
            return false;
        }

        public virtual object ScriptVariable() => m_value;

        public virtual bool Write(GH_IWriter writer) => true;

        public virtual bool Read(GH_IReader reader) => true;
    }

    public abstract class GH_GeometricGoo<T> : GH_Goo<T>, IGH_GeometricGoo
    {
        protected GH_GeometricGoo() { }
        protected GH_GeometricGoo(T internal_data) : base(internal_data) { }

        public abstract BoundingBox Boundingbox { get; }
        public abstract BoundingBox GetBoundingBox(Transform xform);
        public abstract IGH_GeometricGoo DuplicateGeometry();
        public abstract IGH_GeometricGoo Transform(Transform xform);
        public abstract IGH_GeometricGoo Morph(SpaceMorph xmorph);

        public virtual Guid ReferenceID { get; set; }
        public virtual bool IsReferencedGeometry => ReferenceID != Guid.Empty;
        public virtual bool IsGeometryLoaded => m_value != null;
        public virtual bool LoadGeometry() => LoadGeometry(RhinoDoc.ActiveDoc);
        public virtual bool LoadGeometry(RhinoDoc doc) => false;
        public virtual void ClearCaches() { }
    }
}

namespace Grasshopper.Kernel
{
    public interface IGH_BakeAwareData
    {
        bool BakeGeometry(RhinoDoc doc, ObjectAttributes att, out Guid obj_guid);
    }

    public interface IGH_PreviewData
    {
        BoundingBox ClippingBox { get; }
        void DrawViewportWires(GH_PreviewWireArgs args);
        void DrawViewportMeshes(GH_PreviewMeshArgs args);
    }

    public class GH_PreviewWireArgs
    {
        public GH_PreviewWireArgs(DisplayPipeline pipeline, Color color, int thickness)
        {
            Pipeline = pipeline;
            Color = color;
            Thickness = thickness;
        }
        public DisplayPipeline Pipeline { get; }
        public Color Color { get; }
        public int Thickness { get; }
    }

    public class GH_PreviewMeshArgs
    {
        public GH_PreviewMeshArgs(DisplayPipeline pipeline) { Pipeline = pipeline; }
        public DisplayPipeline Pipeline { get; }
    }
}
