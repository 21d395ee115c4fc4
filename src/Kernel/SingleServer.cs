/*
 * Holds one shared handle to the current Rhino document and keeps it current through document
 * events. The private constructor subscribes to active-change, new and end-open events, which
 * replace the handle, and to close events, which clear it; each of them also calls
 * AlphaManager.Reset. Create builds the instance on first call and returns it after that. DefTable
 * and Objects read through the current document, so they throw NullReferenceException after a
 * close. TransformBlock edits block definitions in place.
 */
using System;
using System.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using static Alpha_Build.Kernel.AlphaManager;

// ReSharper disable SuggestVarOrType_BuiltInTypes
// ReSharper disable SuggestVarOrType_SimpleTypes

namespace Alpha_Build.Kernel
{
    /// <summary>
    /// 单一RhinoDoc 实例
    /// </summary>

    // ReSharper disable once InconsistentNaming
    public class SingleServer
    {
        private static SingleServer INSTANCE;

        RhinoDoc _doc;

        SingleServer()
        {
            _doc = RhinoDoc.ActiveDoc;
            RhinoDoc.ActiveDocumentChanged += OnNewDoc;
            RhinoDoc.CloseDocument += OnCloseDoc;
            RhinoDoc.NewDocument += OnNewDoc;
            RhinoDoc.EndOpenDocument += OnNewDoc;
        }

        void OnNewDoc(object sender, DocumentEventArgs e)
        {
            _doc = e.Document;
            AlphaManager.Reset();
        }

        void OnCloseDoc(object sender, DocumentEventArgs e)
        {
            _doc = null;
            AlphaManager.Reset();
            
        }

        public static SingleServer Create() =>
            INSTANCE ?? (INSTANCE = new SingleServer());
        
        public RhinoDoc Doc => _doc;

        public InstanceDefinitionTable DefTable => _doc.InstanceDefinitions;
        public ObjectTable Objects => _doc.Objects;

        void Deplete(object sender, DocumentEventArgs e)
        {
        }

        /// <summary>
        /// Pairs an object's geometry with its attributes so both sequences passed to
        /// ModifyGeometry stay in the same order.
        /// </summary>
        class geoatt
        {
            public GeometryBase g;
            public ObjectAttributes a;

            public geoatt(GeometryBase g, ObjectAttributes a)
            {
                this.g = g;
                this.a = a;
            }

            public void Transform(Transform x) => g.Transform(x);
        }

        /// <summary>
        /// Transforms every object in a block definition and writes the geometry back under the
        /// same definition index, with each object's own attributes alongside it.
        /// </summary>
        public void TransformBlock(InstanceDefinition def, Transform x)
        {
            var geolist = def.GetObjects().Select(i => new geoatt(i.Geometry, i.Attributes)).ToList();
            geolist.ForEach(i => i.Transform(x));
            DefTable.ModifyGeometry(def.Index, geolist.Select(i => i.g),geolist.Select(i=>i.a));

        }
    }
}
