/*
 * Keeps a list of shared layer records in step with the layers of a Rhino document. Reset pushes
 * records into the document, creating or recolouring layers by name, stamping each with its shared
 * id and tags, then linking parents. Bank maps shared id to document layer and serves
 * GetAttribute. PrepareDataToPush goes the other way: it matches visible document layers to
 * records, drops records no layer matched and adds records for new layers. ParentalFix restamps
 * ids after a fresh record list arrives, and GetLayerID reads an object's layer back to a shared
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Alpha_Build.Kernel.ApiData;
using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Runtime;
using static Alpha_Build.Kernel.AlphaManager;

namespace Alpha_Build.Kernel
{
    public class LayerManager : List<S_Layer>
    {
        /// <summary>
        /// Layer table that every lookup and stamp goes through; the parameterless constructor
        /// leaves it unset.
        /// </summary>
        private readonly LayerTable DocLayers;

        public LayerManager(LayerTable docLayers) : this(Table.layers, docLayers)
        {
        }

        /// <summary>
        /// User-dictionary key under which each document layer carries the id of its shared record.
        /// </summary>
        private const string GLOBALINDEX = "global_id";
        /// <summary>
        /// Cache from document layer index to shared id, filled by GetLayerID, including -1 for a
        /// layer with no readable id.
        /// </summary>
        readonly Dictionary<int, int> LocalToGlobal = new Dictionary<int, int>();

        public LayerManager()
        {
        }

        public LayerManager(IEnumerable<S_Layer> slpayers, LayerTable docLayers) : base(slpayers)
        {
            DocLayers = docLayers;
            // ToDictionary throws if two records share an id.
            SBank = slpayers.ToDictionary(i => i.id, i => i);
            Bank = new Dictionary<int, Layer>();
        }

        public void Reset()
        {
            Bank.Clear();

            ForEach(sl =>
            {
                // Layers are matched by name, so an existing layer keeps its index and only has
                // its colour replaced.
                var docLayer = DocLayers.FindName(sl.name);
                if (docLayer == null)
                    docLayer = DocLayers[DocLayers.Add(sl.name, sl.RealColor)];
                else
                    docLayer.Color = sl.RealColor;
                // Add throws if two records share an id.
                Bank.Add(sl.id, docLayer);

                // Plot weight is scale over ten times the global factor, e.g. scale 5 with factor
                // 2 gives 1.0; DocToSlayer reverses this.
                docLayer.PlotWeight = GlobalThicknessScale * sl.scale / 10;
                var dict = docLayer.UserDictionary;
                dict.Set(GLOBALINDEX, sl.id);
                var tags = sl.tags.Join(";");
                dict.Set("tags", tags);
                docLayer.SetUserString("tags", tags);
            });
            // Parents are linked in a second pass so that a parent listed after its child is
            // already in Bank; a parent id with no record in this list throws
            // KeyNotFoundException.
            foreach (var sl in this.Where(sl => sl.parent > 0))
            {
                var me = Bank[sl.id];

                me.ParentLayerId = Bank[sl.parent].Id;
            }

            ResetLayer(this);
        }

        public Dictionary<int, Layer> Bank
        {
            get;
        }

        public Dictionary<int, S_Layer> SBank { get; set; }

        public double GlobalThicknessScale { get;  set; } = AlphaManager.GlobalThicknessScale;

        /// <summary>
        /// Returns attributes on the document layer for a shared id, taking the document layer of
        /// that name or creating it on first use; an unknown id leaves the default layer index.
        /// </summary>
        public ObjectAttributes GetAttribute(int id, Dictionary<string, string> meta_data = null)
        {
            var oa = new ObjectAttributes();
            if (Bank.TryGetValue(id, out Layer docLayer))
            {
                oa.LayerIndex = docLayer.Index;
            }
            else if(SBank.TryGetValue(id,out var sl))
            {
                var sindex = DocLayers.FindName(sl.name)?.Index ?? DocLayers.Add(sl.name, sl.RealColor);
                oa.LayerIndex = sindex;
                var dl = DocLayers[sindex];
                var tags = sl.tags.Join(";");
                dl.SetUserString("tags", tags);
                dl.UserDictionary.Set("tags",tags);
                dl.UserDictionary.Set(GLOBALINDEX, id);
                Bank.Add(id, dl);
            }

            if (meta_data == null)
                return oa;
            // Each metadata pair becomes a user string on the object attributes, not on the layer.
            foreach (var kv in meta_data)
            {
                oa.SetUserString(kv.Key, kv.Value);
            }


            return oa;
        }
        /// <summary>
        /// Builds a record from a document layer by reversing the plot weight rule in Reset: plot
        /// weight 1.0 with factor 2 gives round(1.0 * 10 / 2) = 5. No id is assigned, and a layer
        /// with no tags string gets an empty list.
        /// </summary>
        S_Layer DocToSlayer(Layer a) => new S_Layer
        {
            name = a.Name,
            color = a.Color.ToArgb(),
            scale = (int)Math.Round(a.PlotWeight * 10 / GlobalThicknessScale),
            tags = a.GetUserString("tags")?.Split(';').ToList() ?? new List<string>()
        };
        public List<S_Layer> PrepareDataToPush()
        {
            var L2S = new Dictionary<int, int?>();
            foreach (var la in DocLayers)
            {
                if (la.IsDeleted || !la.IsVisible)
                    continue;
                S_Layer oi;
                try
                {
                    // If reading the stored id throws, the catch matches by name instead; a stored
                    // id that no record has yields null, and the layer is then treated as new.
                    var index = la.UserDictionary.GetInteger(GLOBALINDEX);
                    oi = Find(i => i.id == index);
                }
                catch
                {
                    oi = Find(i => i.name == la.Name);
                }

                L2S.Add(la.Index, oi?.id);
            }
      
            // Example: doc layers A (id 3), B (no id, name of record 7) and C (no match) give
            // {A:3, B:7, C:null}; records other than 3 and 7 are removed and C is appended as a
            // new record, which is also returned.
            var add = L2S.Keys.Where(c => !L2S[c].HasValue).Select(c => DocToSlayer(DocLayers[c])).ToList();
            var matched = L2S.Values;
            this.RemoveAll(i => !matched.Contains(i.id));
            AddRange(add);
            return add;
        }

        public List<S_Parental> ParentalFix(List<S_Layer> sLayers)
        {
            // Replaces the whole list and SBank with the given records; Bank is not touched.
            Clear();
            AddRange(sLayers);

            SBank = sLayers.ToDictionary(i => i.id, i => i);
            var conv = new Dictionary<int, int>();
            foreach (var sLayer in sLayers)
            {
                var dl = DocLayers.FindName(sLayer.name);
                // A record with no document layer of the same name gets no stamp and takes no part
                // in the parent pairs.
                if (dl == null)
                    continue;
                var dict = dl.UserDictionary;
                dict.Set(GLOBALINDEX, sLayer.id);
                dict.Set("tags", sLayer.tags.Join(";"));
                // Add throws if two records share a name, since both map to the same layer index.
                conv.Add(dl.Index, sLayer.id);
            }

            // Find returns -1 for a layer with no parent; only a parent that is itself a shared
            // layer in conv gives a pair.
            return conv.Select(i => new { i, parentIndex = DocLayers.Find(DocLayers[i.Key].ParentLayerId, true, -1) })
                .Where(a => conv.ContainsKey(a.parentIndex))
                .Select(a => new S_Parental(a.i.Value, conv[a.parentIndex])).ToList();
        }

        /// <summary>
        /// Returns the shared id of an object's layer, reading the stamped id once per layer index
        /// and caching it; a -1 is cached too, so an id stamped on that layer later is not seen by
        /// this manager.
        /// </summary>
        public int GetLayerID(ObjectAttributes a)
        {
            int lindex = a.LayerIndex;

            try
            {
                return LocalToGlobal[lindex];
            }
            catch
            {
            }

            var docLayer = DocLayers[lindex];
            var gindex = -1;
            try
            {
                gindex = docLayer.UserDictionary.GetInteger(GLOBALINDEX);
            }
            catch { }

            // Diagnostic line, printed once per layer index because the result is cached after it.
            RhinoApp.WriteLine($"{gindex} : {docLayer.Name} ({lindex}) [{docLayer.UserDictionary.Keys.Join(";")}] [{docLayer.UserDictionary.Values.Join(";")}]");
            LocalToGlobal.Add(lindex, gindex);
            return gindex;
        }

    }
}
