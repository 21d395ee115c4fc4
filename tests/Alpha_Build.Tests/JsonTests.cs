/*
 * Checks how block definitions travel through JSON. Proxy_To_JSON turns a prototype into a list of
 * JSON strings, with a nested definition placed before the block that holds it. JSON_to_Proxy, or
 * AlphaManager.InjectPrototpe, rebuilds them in another document. Encode builds the common case:
 * JsonOuter holds a rectangle and an instance of JsonInner, with objects on two shared layers
 * taken from AlphaManager.Table after MatchLayers. Objects name their layers by shared id, which
 * each document keeps in the layer's global_id user entry; the extra layers added to the documents
 * make those ids differ from layer indexes. The tests also cover a refused name clash and a nested
 * block reached along two branches.
 */
using Alpha_Build.Components.JSON;
using Alpha_Build.Kernel;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Params;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Alpha_Build.Tests
{
    public class JsonTests
    {
        /// <summary>
        /// Every nested instance is placed 600 units along x, and the decoded nested transform is
        /// expected to equal it exactly.
        /// </summary>
        private static readonly Transform Place = Transform.Translation(600, 0, 0);

        [Fact]
        public async Task Proxy_To_JSON_gives_the_nested_definition_first_with_shared_layer_ids_and_a_ref()
        {
            var (_, inner, outer, jsons) = await Encode();
            // Encode put the inner rectangle and the nested instance on layers[0] and the outer
            // rectangle on layers[1].
            var (la, lb) = (AlphaManager.Table.layers[0], AlphaManager.Table.layers[1]);

            // The nested definition comes out before the one that holds it.
            Assert.Equal(new[] { inner.Name, outer.Name }, jsons.Select(j => (string)JObject.Parse(j)["name"]));
            var objs = (JArray)JObject.Parse(jsons[1])["objects"];
            // Each object's la field holds the shared layer id, in object order: the rectangle on
            // lb, then the instance on la.
            Assert.Equal(new[] { lb.id, la.id }, objs.Select(o => (int)o["la"]));
            Assert.Equal("outer", (string)objs[0]["data"]["mark"]);
            // The nested instance is written with a_ref naming the inner block, and the same name
            // is listed in Dependencies.
            Assert.Equal(inner.Name, (string)objs[1]["data"]["a_ref"]);
            Assert.Equal(new[] { inner.Name }, JObject.Parse(jsons[1])["Dependencies"].Select(t => (string)t));
        }

        [Fact]
        public async Task JSON_to_Proxy_rebuilds_the_block_and_its_nested_block_in_another_document()
        {
            var (doc, inner, outer, jsons) = await Encode();
            var (la, lb) = (AlphaManager.Table.layers[0], AlphaManager.Table.layers[1]);
            // The outer block's extent is taken in the first document so it can be compared with
            // the rebuilt block at the end.
            var box = outer.GetObjects().GetBoundingBox(true);

            var doc2 = await Host.NewDoc();
            doc2.Layers.Add("Json shift", Color.White); // the shared layers land on other indexes than in the first document
            doc2.Layers.Add("Json shift 2", Color.White);
            // MatchLayers runs once both extra layers are in place.
            AlphaManager.MatchLayers();
            // Both strings go in as one list, inner first; each output item wraps an
            // InstanceDefinition in a GH_ObjectWrapper.
            var defs = Host.Solve(new JSON_to_Proxy(), jsons)[0].Select(g => (InstanceDefinition)((GH_ObjectWrapper)g).Value).ToList();

            Assert.Equal(new[] { inner.Name, outer.Name }, defs.Select(d => d.Name));
            // The output is the very definition that the new document's table holds under that
            // name.
            Assert.Same(defs[1], doc2.InstanceDefinitions.Find(outer.Name));
            var made = defs[1].GetObjects();
            // Each rebuilt object's layer carries the expected shared id in global_id, even though
            // the layer indexes have shifted.
            Assert.Equal(new[] { lb.id, la.id }, made.Select(o => doc2.Layers[o.Attributes.LayerIndex].UserDictionary.GetInteger("global_id")));
            Assert.NotEqual(doc.Layers.FindName(lb.name).Index, made[0].Attributes.LayerIndex);
            Assert.Equal("outer", made[0].Attributes.GetUserString("mark"));
            var nested = (InstanceReferenceGeometry)made[1].Geometry;
            // The nested instance points at the inner definition rebuilt in this document.
            Assert.Equal(defs[0].Id, nested.ParentIdefId);
            Assert.Equal(Place, nested.Xform);
            // The geometry came through the stand-in's archive unchanged, and so did the nested block's.
            Assert.Equal(Data(outer.GetObjects()[0]), Data(made[0]));
            Assert.Equal(Data(inner.GetObjects()[0]), Data(defs[0].GetObjects()[0]));
            Assert.Equal("inner", defs[0].GetObjects()[0].Attributes.GetUserString("mark"));
            // The rebuilt block has the same extent as the original.
            Assert.Equal(box, made.GetBoundingBox(true));
        }

        [Fact]
        public async Task JSON_to_Proxy_fails_with_the_name_when_the_name_is_taken_and_the_block_stays()
        {
            var (doc, _, outer, jsons) = await Encode();
            var objects = outer.GetObjects();

            var inject = new JSON_to_Proxy();
            // Only the outer string is fed, into the document that already holds a block of that
            // name, so no definition comes out.
            Assert.Empty(Host.Solve(inject, jsons[1])[0]);

            // The error message is just the taken name.
            Assert.Equal(new[] { outer.Name }, inject.RuntimeMessages(GH_RuntimeMessageLevel.Error));
            // The document still holds the two original definitions, and the outer one is the same
            // object with the same objects, so the refused string changed nothing.
            Assert.Equal(2, doc.InstanceDefinitions.Count);
            Assert.Same(outer, doc.InstanceDefinitions.Find(outer.Name));
            Assert.Equal(objects, outer.GetObjects());
        }

        [Fact]
        public async Task JSON_to_Proxy_takes_the_shared_layers_a_document_already_has_after_a_sync()
        {
            var (_, _, outer, jsons) = await Encode();
            var lb = AlphaManager.Table.layers[1];
            var doc2 = await Host.NewDoc();
            // Sync Layers, then Sync Data: the new layer manager has not yet met the document's layers.
            AlphaManager.MatchLayers();
            await AlphaManager.syncData();

            var defs = Host.Solve(new JSON_to_Proxy(), jsons)[0].Select(g => (InstanceDefinition)((GH_ObjectWrapper)g).Value).ToList();
            // The decoded outer rectangle lands on the index of this document's layer with the
            // same name.
            Assert.Equal(doc2.Layers.FindName(lb.name).Index, defs.Single(d => d.Name == outer.Name).GetObjects()[0].Attributes.LayerIndex);
        }

        [Fact]
        public async Task InjectPrototpe_adds_a_nested_block_first_when_another_branch_of_the_tree_encoded_it()
        {
            // Root holds Y, then X, which holds Y again; Y holds Z, which holds W.
            var doc = await Host.NewDoc();
            // Def gives each geometry item its own default attributes.
            InstanceDefinition Def(string name, params GeometryBase[] g) => Define(doc, name, g, g.Select(_ => new ObjectAttributes()).ToArray());
            // In wraps a definition as an instance placed at Place.
            GeometryBase In(InstanceDefinition d) => new InstanceReferenceGeometry(d.Id, Place);
            // W, Z and Y are defined innermost first, so each instance refers to a definition Id
            // that already exists.
            var y = Def("BranchY", Rect(300, 300), In(Def("BranchZ", Rect(300, 300), In(Def("BranchW", Rect(300, 300))))));
            var x = Def("BranchX", In(y));
            // Only the root is fed, and the test reads its dependencies from the last string.
            var jsons = Host.Solve(new Proxy_To_JSON(), new GH_Prototype(Def("BranchRoot", In(y), In(x))))[0].Select(g => ((GH_String)g).Value).ToList();
            // Each nested block is named once in the root's dependencies, though reached at two depths.
            Assert.Equal(4, JObject.Parse(jsons.Last())["Dependencies"].Count());

            var doc2 = await Host.NewDoc();
            // InjectPrototpe is called directly with the whole list and the manager's LM, without
            // the component.
            AlphaManager.InjectPrototpe(jsons, AlphaManager.LM);
            // X's single object is its instance of Y, and its reference must be the Id of the Y
            // now in the second document.
            var nested = (InstanceReferenceGeometry)doc2.InstanceDefinitions.Find(x.Name).GetObjects().Single().Geometry;
            Assert.Equal(doc2.InstanceDefinitions.Find(y.Name).Id, nested.ParentIdefId);
        }

        /// <summary>
        /// A block on two shared layers (Sync Layers first) holding a rectangle and an instance of a
        /// nested block, put through Proxy_To_JSON.
        /// </summary>
        private static async Task<(RhinoDoc, InstanceDefinition, InstanceDefinition, List<string>)> Encode()
        {
            var doc = await Host.NewDoc();
            doc.Layers.Add("Json shift", Color.White); // document layer indexes differ from the shared ids
            AlphaManager.MatchLayers();
            // The names of the first two shared layers. la takes the inner rectangle and the
            // nested instance, and lb takes the outer rectangle.
            var (la, lb) = (AlphaManager.Table.layers[0].name, AlphaManager.Table.layers[1].name);
            var inner = Define(doc, "JsonInner", new GeometryBase[] { Rect(300, 300) }, On(doc, la, "inner"));
            // Attributes pair with geometry in order: the rectangle goes on lb marked outer, and
            // the instance goes on la with a null mark.
            var outer = Define(doc, "JsonOuter", new GeometryBase[] { Rect(900, 300), new InstanceReferenceGeometry(inner.Id, Place) },
                On(doc, lb, "outer"), On(doc, la, null));
            // Only the outer prototype is fed; the output also carries the inner definition it
            // depends on.
            var jsons = Host.Solve(new Proxy_To_JSON(), new GH_Prototype(outer))[0].Select(g => ((GH_String)g).Value).ToList();
            return (doc, inner, outer, jsons);
        }

        /// <summary>
        /// A closed w by d rectangle curve with a corner at the world origin.
        /// </summary>
        private static Curve Rect(double w, double d) => new Rectangle3d(Plane.WorldXY, w, d).ToNurbsCurve();

        /// <summary>
        /// The layer is looked up by name in this document, so its index is whatever this document
        /// gave it.
        /// </summary>
        private static ObjectAttributes On(RhinoDoc doc, string layer, string mark)
        {
            var a = new ObjectAttributes { LayerIndex = doc.Layers.FindName(layer).Index };
            a.SetUserString("mark", mark);
            return a;
        }

        /// <summary>
        /// Prefixes the name with AlphaManager.Prefix, as Host.Block does, and returns the
        /// definition at the index that Add gives back.
        /// </summary>
        private static InstanceDefinition Define(RhinoDoc doc, string name, GeometryBase[] geometry, params ObjectAttributes[] attributes)
            => doc.InstanceDefinitions[doc.InstanceDefinitions.Add(AlphaManager.Prefix + name, "", Point3d.Origin, geometry, attributes)];

        /// <summary>
        /// Keeps only the data field of the geometry's JSON and leaves user data out, so two
        /// objects compare by geometry alone.
        /// </summary>
        private static string Data(RhinoObject o) => (string)JObject.Parse(o.Geometry.ToJSON(new SerializationOptions { WriteUserData = false }))["data"];
    }
}
