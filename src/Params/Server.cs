/*
 * Static access to the active Rhino document and its block tables. The document is cached lazily:
 * the first lookup subscribes once to CloseDocument, which clears the cache so the next access
 * reads RhinoDoc.ActiveDoc again. On top of that cache sit helpers that find instance objects and
 * block definitions, rename a definition, transform a definition's geometry, and list every
 * instance reference as a GH_Unit.
 */
using Rhino;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alpha_Build.Params
{
    internal static class Server
    {
        #region members
        private static bool registered = false;
        private static RhinoDoc _activedoc;
        /// <summary>
        /// Fills the cache through UpdateDoc only when it is empty.
        /// </summary>
        private static RhinoDoc ActiveRhinoDoc => _activedoc ?? (_activedoc = UpdateDoc());
        static readonly ObjectEnumeratorSettings filter = new ObjectEnumeratorSettings() { ObjectTypeFilter = ObjectType.InstanceReference };

        private static InstanceDefinitionTable DefTable => ActiveRhinoDoc.InstanceDefinitions;
        /// <summary>
        /// Reads the cached field directly, not ActiveRhinoDoc, so it is null until the cache has
        /// been filled by another member.
        /// </summary>
        public static ObjectTable Objects => _activedoc.Objects;
        #endregion

        #region Redefinitions
        private static RhinoDoc RecallActiveDoc()
        {
            _activedoc = RhinoDoc.ActiveDoc;
            return _activedoc;
        }

        private static void Deplete(object sender, DocumentEventArgs e)
        {
            _activedoc = null;
        }

        /// <summary>
        /// The registered flag keeps the close handler from being attached more than once, however
        /// often the cache is refilled.
        /// </summary>
        private static RhinoDoc UpdateDoc()
        {
            if (registered)
                return RecallActiveDoc();
            RhinoDoc.CloseDocument += Deplete;
            registered = true;
            return RecallActiveDoc();
        }
        #endregion

        /// <summary>
        /// Returns null when the found object is not an instance reference.
        /// </summary>
        public static InstanceObject Find(Guid g) => ActiveRhinoDoc.Objects.Find(g) as InstanceObject;
        public static InstanceDefinition Definition(Guid g) => DefTable.FindId(g);
        public static InstanceDefinition Definition(string name) => DefTable.Find(name);
        #region API
        public static void RenameBlock(InstanceDefinition def, string newName, string desc)
            => DefTable.Modify(def.Index, newName, desc, true);
        public static void TransformBlock(InstanceDefinition def, Transform x)
        {
            // Geometry and attributes are kept together in geoatt pairs so both sequences stay
            // aligned when passed to ModifyGeometry. Each geometry is transformed in place before
            // the definition is replaced.
            var geolist = def.GetObjects().Select(i => new geoatt(i.Geometry, i.Attributes)).ToList();
            geolist.ForEach(i => i.Transform(x));
            DefTable.ModifyGeometry(def.Index, geolist.Select(i => i.g), geolist.Select(i => i.a));
        }
        public static void AddToBlock(InstanceDefinition def, string newName, string desc) => DefTable.Modify(def.Index, newName, desc, true);

        private class geoatt
        {
            public GeometryBase g;
            public ObjectAttributes a;
            public geoatt(GeometryBase g, ObjectAttributes a)
            {
                this.g = g;
                this.a = a;
            }

            /// <summary>
            /// Returns whether the geometry accepted the transform; TransformBlock ignores that
            /// result.
            /// </summary>
            public bool Transform(Transform x) => g.Transform(x);
        }
        public static void Refresh()
            => _activedoc = RhinoDoc.ActiveDoc;
        public static List<GH_Unit> AlphaUnits()
        {
            // The cache is filled first because Objects reads the field directly.
            if (_activedoc == null) _activedoc = ActiveRhinoDoc;
            // The filter limits the search to instance references, which is what the cast to
            // InstanceObject relies on.
            var rhobj = Objects.FindByFilter(filter);
            return rhobj.Cast<InstanceObject>().Select(i => new GH_Unit(i)).ToList();
        }
        #endregion


    }

}
