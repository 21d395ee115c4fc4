// Stand-in for RhinoCommon (Rhino is a CAD host these machines lack): the document, its tables and views.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace Rhino
{
    public class DocumentEventArgs : EventArgs
    {
        internal DocumentEventArgs(RhinoDoc doc) { Document = doc; }
        public RhinoDoc Document { get; }
    }

    public class DocumentOpenEventArgs : DocumentEventArgs
    {
        internal DocumentOpenEventArgs(RhinoDoc doc, bool merge, bool reference) : base(doc) { Merge = merge; Reference = reference; }
        public bool Merge { get; }
        public bool Reference { get; }
    }

    public sealed class RhinoDoc : IDisposable
    {
        private static RhinoDoc active;
        private uint undoSerial;

        private RhinoDoc()
        {
            Objects = new ObjectTable(this);
            InstanceDefinitions = new InstanceDefinitionTable(this);
            Layers = new LayerTable();
            Views = new ViewTable();
        }

        public static event EventHandler<DocumentEventArgs> ActiveDocumentChanged;
        public static event EventHandler<DocumentEventArgs> NewDocument;
        public static event EventHandler<DocumentOpenEventArgs> EndOpenDocument;
        public static event EventHandler<DocumentEventArgs> CloseDocument;
        public static event EventHandler<RhinoObjectEventArgs> AddRhinoObject;
        public static event EventHandler<RhinoObjectEventArgs> DeleteRhinoObject;
        public static event EventHandler<RhinoObjectEventArgs> UndeleteRhinoObject;

        /// <summary>Setting another document raises ActiveDocumentChanged.</summary>
        public static RhinoDoc ActiveDoc
        {
            get => active;
            set
            {
                if (value == active) return;
                active = value;
                RhinoApp.Raise(ActiveDocumentChanged, null, new DocumentEventArgs(value));
            }
        }

        /// <summary>
        /// The host's way to make a document (File > New): brings up the Eto platform the first
        /// time, makes the new document active and raises NewDocument.
        /// </summary>
        public static RhinoDoc Create(string modelTemplateFileName = null)
        {
            UI.EtoStandInPlatform.Start();
            var doc = new RhinoDoc();
            active = doc;
            RhinoApp.Raise(NewDocument, null, new DocumentEventArgs(doc));
            return doc;
        }

        /// <summary>
        /// The host's way to open a file (File > Open). This stand-in reads no 3dm files, so the
        /// opened document starts empty; it becomes active and EndOpenDocument is raised.
        /// </summary>
        public static RhinoDoc Open(string filePath, out bool wasAlreadyOpen)
        {
            UI.EtoStandInPlatform.Start();
            var doc = new RhinoDoc();
            active = doc;
            wasAlreadyOpen = false;
            RhinoApp.Raise(EndOpenDocument, null, new DocumentOpenEventArgs(doc, false, false));
            return doc;
        }

        public ObjectTable Objects { get; }
        public InstanceDefinitionTable InstanceDefinitions { get; }
        public LayerTable Layers { get; }
        public ViewTable Views { get; }

        /// <summary>Closes the document: raises CloseDocument and clears ActiveDoc when it was this one.</summary>
        public void Dispose()
        {
            RhinoApp.Raise(CloseDocument, null, new DocumentEventArgs(this));
            if (active == this) active = null;
        }

        public uint BeginUndoRecord(string description) => ++undoSerial;

        /// <summary>Ends an undo record, which raises Command.UndoRedo with IsEndRecording.</summary>
        public bool EndUndoRecord(uint undoRecordSerialNumber)
        {
            Command.RaiseUndoRedo(new UndoRedoEventArgs(true, false));
            return true;
        }

        internal static void RaiseAdd(RhinoObject o) => RhinoApp.Raise(AddRhinoObject, null, new RhinoObjectEventArgs(o));
        internal static void RaiseDelete(RhinoObject o) => RhinoApp.Raise(DeleteRhinoObject, null, new RhinoObjectEventArgs(o));
    }
}

namespace Rhino.DocObjects.Tables
{
    public sealed class ObjectTable : IEnumerable<RhinoObject>
    {
        private readonly RhinoDoc doc;
        private readonly List<RhinoObject> objects = new List<RhinoObject>();
        internal ObjectTable(RhinoDoc doc) { this.doc = doc; }

        public int Count => objects.Count;

        /// <summary>Adds a copy of the geometry and attributes; gives the new object's id.</summary>
        public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
        {
            if (geometry == null) return Guid.Empty;
            var o = RhinoObject.Create(doc, geometry.Duplicate(), attributes?.Duplicate());
            objects.Add(o);
            RhinoDoc.RaiseAdd(o);
            return o.Id;
        }

        /// <summary>Places the definition at that table index; Guid.Empty when there is none.</summary>
        public Guid AddInstanceObject(int instanceDefinitionIndex, Transform instanceXform, ObjectAttributes attributes)
        {
            if (instanceDefinitionIndex < 0 || instanceDefinitionIndex >= doc.InstanceDefinitions.Count) return Guid.Empty;
            var def = doc.InstanceDefinitions[instanceDefinitionIndex];
            return Add(new InstanceReferenceGeometry(def.Id, instanceXform), attributes);
        }

        public RhinoObject FindId(Guid id) => objects.FirstOrDefault(o => o.Id == id);
        public RhinoObject Find(Guid objectId) => FindId(objectId);

        public RhinoObject[] FindByFilter(ObjectEnumeratorSettings filter)
            => objects.Where(o => (o.ObjectType & filter.ObjectTypeFilter) != 0).ToArray();

        public IEnumerable<RhinoObject> GetSelectedObjects(bool includeLights, bool includeGrips)
            => objects.Where(o => o.Selected).ToList();

        /// <summary>
        /// With deleteOriginal the object itself is moved (same id; DeleteRhinoObject and
        /// AddRhinoObject are raised as for a replace); otherwise a moved copy is added.
        /// Gives the moved object's id, or Guid.Empty when there is no such object.
        /// </summary>
        public Guid Transform(Guid objectId, Transform xform, bool deleteOriginal)
        {
            var o = FindId(objectId);
            if (o == null) return Guid.Empty;
            if (!deleteOriginal)
            {
                var g = o.Geometry.Duplicate();
                g.Transform(xform);
                return Add(g, o.Attributes);
            }
            RhinoDoc.RaiseDelete(o);
            o.Geometry.Transform(xform);
            RhinoDoc.RaiseAdd(o);
            return o.Id;
        }

        public IEnumerator<RhinoObject> GetEnumerator() => objects.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class InstanceDefinitionTable : IEnumerable<InstanceDefinition>
    {
        private readonly RhinoDoc doc;
        private readonly List<InstanceDefinition> defs = new List<InstanceDefinition>();
        internal InstanceDefinitionTable(RhinoDoc doc) { this.doc = doc; }

        public int Count => defs.Count;
        public InstanceDefinition this[int index] => defs[index];

        /// <summary>
        /// Adds a definition holding copies of the geometry, moved so basePoint lands on the
        /// origin; attributes pair up with the geometry in order. Gives the new index, or -1 when
        /// the name is empty or already taken.
        /// </summary>
        public int Add(string name, string description, Point3d basePoint, IEnumerable<GeometryBase> geometry, IEnumerable<ObjectAttributes> attributes)
        {
            if (string.IsNullOrEmpty(name) || Find(name) != null) return -1;
            var def = new InstanceDefinition { Name = name, Description = description ?? "", Index = defs.Count };
            def.Objects = MakeObjects(geometry, attributes, Transform.Translation(Point3d.Origin - basePoint));
            defs.Add(def);
            return def.Index;
        }

        private RhinoObject[] MakeObjects(IEnumerable<GeometryBase> geometry, IEnumerable<ObjectAttributes> attributes, Transform move)
        {
            var atts = attributes?.ToList() ?? new List<ObjectAttributes>();
            return geometry.Select((g, i) =>
            {
                var copy = g.Duplicate();
                copy.Transform(move);
                return RhinoObject.Create(doc, copy, i < atts.Count ? atts[i]?.Duplicate() : null);
            }).ToArray();
        }

        /// <summary>By name, ignoring case as Rhino does; null when there is none.</summary>
        public InstanceDefinition Find(string instanceDefinitionName)
            => defs.FirstOrDefault(d => string.Equals(d.Name, instanceDefinitionName, StringComparison.OrdinalIgnoreCase));

        public InstanceDefinition FindId(Guid id) => defs.FirstOrDefault(d => d.Id == id);

        /// <summary>Renames and re-describes; false when the index is wrong or another definition has the name.</summary>
        public bool Modify(int idefIndex, string newName, string newDescription, bool quiet)
        {
            if (idefIndex < 0 || idefIndex >= defs.Count || string.IsNullOrEmpty(newName)) return false;
            var other = Find(newName);
            if (other != null && other.Index != idefIndex) return false;
            defs[idefIndex].Name = newName;
            defs[idefIndex].Description = newDescription ?? "";
            return true;
        }

        /// <summary>Replaces the definition's objects with copies of the new geometry and attributes.</summary>
        public bool ModifyGeometry(int idefIndex, IEnumerable<GeometryBase> newGeometry, IEnumerable<ObjectAttributes> newAttributes)
        {
            if (idefIndex < 0 || idefIndex >= defs.Count) return false;
            defs[idefIndex].Objects = MakeObjects(newGeometry, newAttributes, Transform.Identity);
            return true;
        }

        public IEnumerator<InstanceDefinition> GetEnumerator() => defs.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A new document holds one layer, "Default", at index 0.</summary>
    public sealed class LayerTable : IEnumerable<Layer>
    {
        private readonly List<Layer> layers = new List<Layer>();
        internal LayerTable() { Add("Default", Color.Black); }

        public int Count => layers.Count;
        public Layer this[int index] => layers[index];

        /// <summary>Gives the new layer's index, or -1 when the name is empty or already taken.</summary>
        public int Add(string layerName, Color layerColor)
        {
            if (string.IsNullOrEmpty(layerName) || FindName(layerName) != null) return -1;
            var l = new Layer { Name = layerName, Color = layerColor, Index = layers.Count };
            layers.Add(l);
            return l.Index;
        }

        public Layer FindName(string layerName)
            => layers.FirstOrDefault(l => !l.IsDeleted && string.Equals(l.Name, layerName, StringComparison.OrdinalIgnoreCase));

        /// <summary>The index of the layer with that id, or notFoundReturnValue.</summary>
        public int Find(Guid layerId, bool ignoreDeletedLayers, int notFoundReturnValue)
            => layers.FirstOrDefault(l => l.Id == layerId && !(ignoreDeletedLayers && l.IsDeleted))?.Index ?? notFoundReturnValue;

        public IEnumerator<Layer> GetEnumerator() => layers.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class ViewTable
    {
        internal ViewTable() { }
        public RhinoView ActiveView { get; } = new RhinoView();
        public void Redraw() => ActiveView.Redraw();
    }
}

namespace Rhino.Display
{
    public class RhinoView
    {
        internal RhinoView() { }
        public RhinoViewport ActiveViewport { get; } = new RhinoViewport();
        public void Redraw() { }
    }

    public class RhinoViewport
    {
        private ConstructionPlane cplane = new ConstructionPlane();
        internal RhinoViewport() { }

        /// <summary>A copy: changes count only after SetConstructionPlane.</summary>
        public ConstructionPlane GetConstructionPlane() => cplane.Copy();
        public void SetConstructionPlane(ConstructionPlane cplane) => this.cplane = cplane.Copy();
    }
}
