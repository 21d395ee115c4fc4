// Stand-in for Grasshopper (the host that loads the plug-in): document objects, runtime messages and the document.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Grasshopper.Kernel
{
    public enum GH_Exposure { hidden, primary, secondary, tertiary, quarternary, quinary, senary, septenary, obscure }
    public enum GH_RuntimeMessageLevel { Blank, Remark, Warning, Error }
    public enum GH_DocumentContext { Unknown, Open, Loaded, Unloaded, Close, Lock, Unlock }
    public enum GH_ProcessStep { Prepare, PreProcess, Process, PostProcess }

    public class GH_InstanceDescription
    {
        public GH_InstanceDescription() { }
        public GH_InstanceDescription(string name, string nickname, string description, string category, string subcategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subcategory;
        }
        public GH_InstanceDescription(GH_InstanceDescription other)
            : this(other.Name, other.NickName, other.Description, other.Category, other.SubCategory) { }

        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
    }

    public interface IGH_DocumentObject
    {
        string Name { get; set; }
        string NickName { get; set; }
        string Description { get; set; }
        string Category { get; set; }
        string SubCategory { get; set; }
        Guid ComponentGuid { get; }
        GH_Exposure Exposure { get; }
        GH_Document OnPingDocument();
        void AddedToDocument(GH_Document document);
        void RemovedFromDocument(GH_Document document);
        void DocumentContextChanged(GH_Document document, GH_DocumentContext context);
    }

    public abstract class GH_DocumentObject : GH_InstanceDescription, IGH_DocumentObject
    {
        internal GH_Document m_document;

        protected GH_DocumentObject(GH_InstanceDescription tag) : base(tag) { }
        protected GH_DocumentObject(string name, string nickname, string description, string category, string subcategory)
            : base(name, nickname, description, category, subcategory) { }

        public abstract Guid ComponentGuid { get; }
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        protected virtual Bitmap Icon => null;

        public virtual GH_Document OnPingDocument() => m_document;
        public virtual void AddedToDocument(GH_Document document) { }
        public virtual void RemovedFromDocument(GH_Document document) { }
        public virtual void DocumentContextChanged(GH_Document document, GH_DocumentContext context) { }
    }

    /// <summary>An object that solves and keeps runtime messages.</summary>
    public abstract class GH_ActiveObject : GH_DocumentObject
    {
        readonly Dictionary<GH_RuntimeMessageLevel, List<string>> m_messages = new Dictionary<GH_RuntimeMessageLevel, List<string>>();

        protected GH_ActiveObject(GH_InstanceDescription tag) : base(tag) { }
        protected GH_ActiveObject(string name, string nickname, string description, string category, string subcategory)
            : base(name, nickname, description, category, subcategory) { }

        public bool Locked { get; set; }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            lock (m_messages)
            {
                if (!m_messages.TryGetValue(level, out var list)) m_messages[level] = list = new List<string>();
                list.Add(text);
            }
        }

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level)
        {
            lock (m_messages)
                return m_messages.TryGetValue(level, out var list) ? list.ToList() : new List<string>();
        }

        public void ClearRuntimeMessages()
        {
            lock (m_messages) m_messages.Clear();
        }

        public virtual void ExpireSolution(bool recompute) => ClearRuntimeMessages();
    }

    public class GH_Document
    {
        readonly List<IGH_DocumentObject> m_objects = new List<IGH_DocumentObject>();
        GH_DocumentContext m_context = GH_DocumentContext.Unknown;

        public IList<IGH_DocumentObject> Objects => m_objects.AsReadOnly();
        /// <summary>A disabled document does not solve its objects.</summary>
        public bool Enabled { get; set; } = true;
        public GH_ProcessStep SolutionState { get; internal set; } = GH_ProcessStep.PostProcess;

        /// <summary>Setting the context tells every object through DocumentContextChanged.</summary>
        public GH_DocumentContext Context
        {
            get => m_context;
            set
            {
                m_context = value;
                foreach (var obj in m_objects.ToList()) obj.DocumentContextChanged(this, value);
            }
        }

        /// <summary>Adds the object, calls its AddedToDocument and, when update is true, solves it.</summary>
        public bool AddObject(IGH_DocumentObject obj, bool update)
        {
            if (obj == null || m_objects.Contains(obj)) return false;
            m_objects.Add(obj);
            if (obj is GH_DocumentObject documentObject) documentObject.m_document = this;
            obj.AddedToDocument(this);
            if (update && obj is GH_ActiveObject active) active.ExpireSolution(true);
            return true;
        }

        public bool RemoveObject(IGH_DocumentObject obj, bool update)
        {
            if (!m_objects.Remove(obj)) return false;
            obj.RemovedFromDocument(this);
            if (obj is GH_DocumentObject documentObject) documentObject.m_document = null;
            return true;
        }
    }
}
