// Stand-in for Grasshopper (the host that loads the plug-in): parameters and the standard parameter types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item, list, tree }
    public enum GH_GetterResult { success, cancel, accept }

    public interface IGH_Param : IGH_DocumentObject
    {
        GH_ParamAccess Access { get; set; }
        bool Optional { get; set; }
        bool Hidden { get; set; }
        Type Type { get; }
        string TypeName { get; }
        IGH_Structure VolatileData { get; }
        void AddVolatileData(GH_Path path, int index, object data);
        void AddVolatileDataList(GH_Path path, IEnumerable list);
        void ClearData();
    }

    /// <summary>
    /// A parameter holding goo of type T. Data added to it is converted as the host does: T kept,
    /// otherwise cast (GH_Convert); data that does not convert is stored as null with an Error message.
    /// </summary>
    public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param, IGH_ParamOwned where T : class, IGH_Goo
    {
        protected readonly GH_Structure<T> m_data = new GH_Structure<T>();
        GH_Component m_owner;

        void IGH_ParamOwned.SetOwner(GH_Component owner) => m_owner = owner;

        protected GH_Param(GH_InstanceDescription tag) : base(tag) { }
        protected GH_Param(GH_InstanceDescription tag, GH_ParamAccess access) : base(tag) { Access = access; }
        protected GH_Param(string name, string nickname, string description, string category, string subcategory, GH_ParamAccess access)
            : base(name, nickname, description, category, subcategory) { Access = access; }

        public GH_ParamAccess Access { get; set; }
        public bool Optional { get; set; }
        public bool Hidden { get; set; }
        public Type Type => typeof(T);
        public virtual string TypeName => typeof(T).Name;
        public IGH_Structure VolatileData => m_data;

        public override GH_Document OnPingDocument() => m_owner?.OnPingDocument() ?? base.OnPingDocument();

        T Convert(object data)
        {
            if (data == null) return null;
            if (GH_Convert.TryCast(data, out T goo)) return goo;
            var source = data is IGH_Goo g ? g.TypeName : data.GetType().Name;
            var text = $"Data conversion failed from {source} to {TypeName}";
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, text);
            m_owner?.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, text);
            return null;
        }

        public void AddVolatileData(GH_Path path, int index, object data) => m_data.Insert(Convert(data), path, index);

        public void AddVolatileDataList(GH_Path path, IEnumerable list) =>
            m_data.AppendRange(list.Cast<object>().Select(Convert).ToList(), path);

        public void ClearData() => m_data.Clear();
    }

    public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        protected GH_PersistentParam(GH_InstanceDescription tag) : base(tag) { }
        protected GH_PersistentParam(GH_InstanceDescription tag, bool bIsListParam)
            : base(tag, bIsListParam ? GH_ParamAccess.list : GH_ParamAccess.item) { }
        protected GH_PersistentParam(string name, string nickname, string description, string category, string subcategory)
            : base(name, nickname, description, category, subcategory, GH_ParamAccess.item) { }

        /// <summary>The data set by the user through the prompts.</summary>
        public GH_Structure<T> PersistentData { get; } = new GH_Structure<T>();

        protected abstract GH_GetterResult Prompt_Singular(ref T value);
        protected abstract GH_GetterResult Prompt_Plural(ref List<T> values);

        /// <summary>What the host's "Set one" menu does: on success the value becomes the persistent and volatile data.</summary>
        public GH_GetterResult PromptSingular()
        {
            T value = null;
            var result = Prompt_Singular(ref value);
            if (result == GH_GetterResult.success) SetPersistentData(new List<T> { value });
            return result;
        }

        /// <summary>What the host's "Set multiple" menu does: on success the values become the persistent and volatile data.</summary>
        public GH_GetterResult PromptPlural()
        {
            var values = new List<T>();
            var result = Prompt_Plural(ref values);
            if (result == GH_GetterResult.success) SetPersistentData(values ?? new List<T>());
            return result;
        }

        void SetPersistentData(List<T> values)
        {
            // In Grasshopper the menu stores the persistent data and expires the solution, and the
            // volatile data comes from the next solve. This stub copies the values straight into
            // both structures on path {0}, with no solve and no undo record.
            PersistentData.Clear();
            PersistentData.AppendRange(values, new GH_Path(0));
            m_data.Clear();
            m_data.AppendRange(values, new GH_Path(0));
        }
    }

    public abstract class GH_PersistentGeometryParam<T> : GH_PersistentParam<T> where T : class, IGH_GeometricGoo
    {
        protected GH_PersistentGeometryParam(GH_InstanceDescription tag) : base(tag) { }
        protected GH_PersistentGeometryParam(GH_InstanceDescription tag, bool bIsListParam) : base(tag, bIsListParam) { }
    }
}

namespace Grasshopper.Kernel.Parameters
{
    /// <summary>Keeps any goo; other objects go in as their standard goo or a GH_ObjectWrapper.</summary>
    public class Param_GenericObject : GH_Param<IGH_Goo>
    {
        public Param_GenericObject() : base("Data", "D", "Contains a collection of generic data", "Params", "Primitive", GH_ParamAccess.item) { }
        /// <summary>
        /// This and the other five ComponentGuid values here are not the ids Grasshopper gives
        /// these parameters, so a lookup by a real parameter id will not match them.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{6D2B7F4A-3C1E-4E0B-9A5D-1F8C2B7E4A01}");
        public override string TypeName => "Generic Data";
    }

    public class Param_String : GH_Param<GH_String>
    {
        public Param_String() : base("Text", "Txt", "Contains a collection of text fragments", "Params", "Primitive", GH_ParamAccess.item) { }
        public override Guid ComponentGuid => new Guid("{6D2B7F4A-3C1E-4E0B-9A5D-1F8C2B7E4A02}");
        public override string TypeName => "Text";
    }

    public class Param_Boolean : GH_Param<GH_Boolean>
    {
        public Param_Boolean() : base("Boolean", "Bool", "Contains a collection of boolean values", "Params", "Primitive", GH_ParamAccess.item) { }
        public override Guid ComponentGuid => new Guid("{6D2B7F4A-3C1E-4E0B-9A5D-1F8C2B7E4A03}");
        public override string TypeName => "Boolean";
    }

    public class Param_Point : GH_Param<GH_Point>
    {
        public Param_Point() : base("Point", "Pt", "Contains a collection of three-dimensional points", "Params", "Geometry", GH_ParamAccess.item) { }
        public override Guid ComponentGuid => new Guid("{6D2B7F4A-3C1E-4E0B-9A5D-1F8C2B7E4A04}");
        public override string TypeName => "Point";
    }

    public class Param_Line : GH_Param<GH_Line>
    {
        public Param_Line() : base("Line", "Ln", "Contains a collection of line segments", "Params", "Geometry", GH_ParamAccess.item) { }
        public override Guid ComponentGuid => new Guid("{6D2B7F4A-3C1E-4E0B-9A5D-1F8C2B7E4A05}");
        public override string TypeName => "Line";
    }

    public class Param_Transform : GH_Param<GH_Transform>
    {
        public Param_Transform() : base("Transform", "X", "Contains a collection of transformations", "Params", "Primitive", GH_ParamAccess.item) { }
        public override Guid ComponentGuid => new Guid("{6D2B7F4A-3C1E-4E0B-9A5D-1F8C2B7E4A06}");
        public override string TypeName => "Transform";
    }
}
