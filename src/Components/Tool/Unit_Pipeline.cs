/*
 * A Grasshopper component with no inputs that outputs the document's Alpha units and keeps that
 * list current by listening to Rhino events. Handlers are attached while the component sits
 * unlocked in a document, and detached on removal, close, unload or lock. The m_expired flag ties
 * the events together. Adding, deleting or undeleting an Alpha instance only marks the list stale;
 * the end of an undo record or redo then recomputes if the list is stale. Opening a document
 * recomputes directly.
 */
using Alpha_Build.Kernel;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Params;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using System;

namespace Alpha_Build.Components.Tool
{
    public class Unit_Pipeline : Alpha_Component
    {
        /// <summary>
        /// It starts true so that the first undo or redo after loading can trigger a recompute.
        /// </summary>
        bool m_expired = true;

        #region Constructor
        public Unit_Pipeline()
            : base("Unit_Pipeline")
        {
        }
        #region Expiration
        public override void ExpireSolution(bool recompute)
        {
            // Any expiry, whatever its cause, also marks the list stale.
            m_expired = true;
            base.ExpireSolution(recompute);
        }

        public override void AddedToDocument(GH_Document document)
        {
            // A locked component keeps no handlers, so Rhino events cannot recompute it.
            if (Locked)
                RemoveHandlers();
            else
                AddHandlers();
        }

        public override void RemovedFromDocument(GH_Document document)
        {
            RemoveHandlers();
        }

        public override void DocumentContextChanged(GH_Document document, GH_DocumentContext context)
        {
            switch (context)
            {
                case GH_DocumentContext.Open:
                case GH_DocumentContext.Loaded:
                case GH_DocumentContext.Unlock:
                    // Opening, loading or unlocking while locked still detaches, so handlers never
                    // stay on a locked component.
                    if (Locked)
                    {
                        RemoveHandlers();
                        return;
                    }
                    AddHandlers();
                    break;
                case GH_DocumentContext.Close:
                case GH_DocumentContext.Unloaded:
                case GH_DocumentContext.Lock:
                    RemoveHandlers();
                    break;
            }
        }
        #endregion

        #region Handlers

        void AddHandlers()
        {
            // Detaching first keeps repeated calls from subscribing the same handler twice;
            // removing a handler that is not subscribed does nothing.
            RemoveHandlers();
            RhinoDoc.EndOpenDocument += OnEndOpenDocument;
            Command.UndoRedo += OnUndoRedo;
            RhinoDoc.AddRhinoObject += OnObjectChanged;
            RhinoDoc.DeleteRhinoObject += OnObjectChanged;
            RhinoDoc.UndeleteRhinoObject += OnObjectChanged;
        }

        /// <summary>
        /// These are static Rhino events, so any handler left attached would keep being called for
        /// this component after it leaves the document.
        /// </summary>
        void RemoveHandlers()
        {
            RhinoDoc.EndOpenDocument -= OnEndOpenDocument;
            Command.UndoRedo -= OnUndoRedo;
            RhinoDoc.AddRhinoObject -= OnObjectChanged;
            RhinoDoc.DeleteRhinoObject -= OnObjectChanged;
            RhinoDoc.UndeleteRhinoObject -= OnObjectChanged;
        }

        void OnEndOpenDocument(object sender, DocumentOpenEventArgs e)
        {
            // Documents opened as a reference or merged in do not trigger a recompute; only a
            // normal open does.
            if ((e.Reference || e.Merge)) return;
            ExpireSolution(true);
        }

        void OnUndoRedo(object sender, UndoRedoEventArgs e)
        {
            // Only the end of an undo record or a redo counts; other undo/redo notifications are
            // ignored.
            if (!(e.IsEndRecording || e.IsEndRedo))
                return;
            if (!m_expired) return;
            GH_Document doc
                = OnPingDocument();
            // No expiry is requested when the component has no document or that document is
            // currently solving.
            if (doc == null || doc.SolutionState == GH_ProcessStep.Process)
                return;

            ExpireSolution(true);
        }
        void OnObjectChanged(object sender, RhinoObjectEventArgs e)
        {
            // Only instance objects that AlphaExtend.IsAlpha accepts matter; every other object
            // change is ignored.
            if (!(e.TheObject is InstanceObject a) || !AlphaExtend.IsAlpha(a))
                return;
            if (m_expired) return;
            // This only marks the list stale; the recompute itself waits for the next undo/redo
            // end or another expiry.
            m_expired = true;
        }
        #endregion
        #endregion

        #region GH Setup
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager) => pManager.AddParameter(new Param_Unit() { Access = GH_ParamAccess.list });


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The list is fresh now; the next Alpha change sets the flag again.
            m_expired = false;
            var units = AlphaManager.AlphaUnits();
            DA.SetDataList(0, units);
        }
        #endregion

        #region Menu
        public override Guid ComponentGuid
            => new Guid("C20B5BB6-C193-4509-AEED-65EFC171A685");
        #endregion

    }
}
