// Stand-in for Grasshopper (the host that loads the plug-in): components, their parameter managers and the solution.
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public class GH_ComponentParamServer
    {
        internal GH_ComponentParamServer(GH_Component owner) { Owner = owner; }
        public GH_Component Owner { get; }
        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
    }

    public abstract class GH_Component : GH_ActiveObject
    {
        readonly object m_solveLock = new object();
        bool m_solving;
        bool m_expireRequested;

        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            Params = new GH_ComponentParamServer(this);
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public GH_ComponentParamServer Params { get; }
        public string Message { get; set; }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        protected virtual void BeforeSolveInstance() { }
        protected virtual void AfterSolveInstance() { }

        /// <summary>
        /// Clears the outputs and runtime messages and, with recompute, solves right away (not when
        /// Locked or in a disabled document). An expiry asked for during this component's own
        /// solution runs once that solution ends.
        /// </summary>
        public override void ExpireSolution(bool recompute)
        {
            lock (m_solveLock)
            {
                if (m_solving)
                {
                    m_expireRequested |= recompute;
                    return;
                }
                do
                {
                    m_expireRequested = false;
                    base.ExpireSolution(recompute);
                    foreach (var output in Params.Output) output.ClearData();
                    var document = OnPingDocument();
                    if (!recompute || Locked || (document != null && !document.Enabled)) return;
                    m_solving = true;
                    // Unlike Grasshopper, where a recompute expires the downstream objects and
                    // asks the document for a new solution, this stub solves only this component,
                    // at once and on the calling thread.
                    try { Solve(document); }
                    finally { m_solving = false; }
                } while (m_expireRequested);
            }
        }

        void Solve(GH_Document document)
        {
            // Each input's branches are flattened into one list, so paths play no part in pairing
            // inputs, unlike Grasshopper, which matches data branch by branch.
            var inputs = Params.Input.Select(p => p.VolatileData.AllData(false).ToList()).ToList();
            bool missing = false;
            for (int i = 0; i < inputs.Count; i++)
            {
                if (Params.Input[i].Optional || inputs[i].Any(g => g != null)) continue;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input parameter {Params.Input[i].NickName} failed to collect data");
                missing = true;
            }
            if (missing) return;

            // Iterations are the count of the longest item input, at least one; Grasshopper would
            // also run once per branch of a list input, which this stub never does.
            int iterations = Enumerable.Range(0, inputs.Count)
                .Where(i => Params.Input[i].Access == GH_ParamAccess.item)
                .Select(i => inputs[i].Count).DefaultIfEmpty(0).Max();
            iterations = Math.Max(iterations, 1);

            if (document != null) document.SolutionState = GH_ProcessStep.Process;
            try
            {
                BeforeSolveInstance();
                for (int iteration = 0; iteration < iterations; iteration++)
                {
                    var access = new GH_DataAccess(this, inputs, iteration, iterations);
                    try { SolveInstance(access); }
                    catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message); }
                }
                AfterSolveInstance();
            }
            finally
            {
                if (document != null) document.SolutionState = GH_ProcessStep.PostProcess;
            }
        }

        public abstract class GH_ParamManager
        {
            readonly GH_Component m_owner;
            readonly List<IGH_Param> m_params;

            internal GH_ParamManager(GH_Component owner, List<IGH_Param> list)
            {
                m_owner = owner;
                m_params = list;
            }

            public IGH_Param this[int index] => m_params[index];

            public int AddParameter(IGH_Param param)
            {
                if (param is IGH_ParamOwned owned) owned.SetOwner(m_owner);
                m_params.Add(param);
                return m_params.Count - 1;
            }

            public int AddParameter(IGH_Param param, string name, string nickname, string description, GH_ParamAccess access)
            {
                param.Name = name;
                param.NickName = nickname;
                param.Description = description;
                param.Access = access;
                return AddParameter(param);
            }

            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item)
                => AddParameter(new Param_GenericObject(), name, nickname, description, access);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item)
                => AddParameter(new Param_String(), name, nickname, description, access);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item)
                => AddParameter(new Param_Boolean(), name, nickname, description, access);
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item)
                => AddParameter(new Param_Point(), name, nickname, description, access);
            public int AddLineParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item)
                => AddParameter(new Param_Line(), name, nickname, description, access);
            public int AddTransformParameter(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item)
                => AddParameter(new Param_Transform(), name, nickname, description, access);

            public void RegisterParam(IGH_Param param) => AddParameter(param);
            public void RegisterParam(IGH_Param param, string name)
            {
                param.Name = name;
                AddParameter(param);
            }
            public void RegisterParam(IGH_Param param, string name, string nickname, string description, GH_ParamAccess access)
                => AddParameter(param, name, nickname, description, access);

            public void Register_GenericParam(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item)
                => AddGenericParameter(name, nickname, description, access);
            public void Register_StringParam(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item)
                => AddTextParameter(name, nickname, description, access);
            public void Register_PointParam(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item)
                => AddPointParameter(name, nickname, description, access);
            public void Register_LineParam(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item)
                => AddLineParameter(name, nickname, description, access);
            public void Register_TransformParam(string name, string nickname, string description, GH_ParamAccess access = GH_ParamAccess.item)
                => AddTransformParameter(name, nickname, description, access);

            /// <summary>Turns off the preview of that parameter.</summary>
            public void HideParameter(int index) => m_params[index].Hidden = true;
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            internal GH_InputParamManager(GH_Component owner) : base(owner, owner.Params.Input) { }
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            internal GH_OutputParamManager(GH_Component owner) : base(owner, owner.Params.Output) { }
        }
    }

    internal interface IGH_ParamOwned
    {
        void SetOwner(GH_Component owner);
    }
}
