/*
 * Exercises the Alpha_Build plug-in against a live Rhino document. Each test makes a fresh
 * document with Host.NewDoc, builds rectangular block definitions with Host.Block and places
 * instances with Host.Place. It then runs a Grasshopper component, an AlphaManager command or a
 * parameter prompt and checks the resulting geometry, names or grid positions. Component tests
 * call Host.Solve and read its output lists by index. The pipeline test instead adds its component
 * to a GH_Document and relies on ended undo records and opened documents to make it solve again.
 */
using Alpha_Build.Components.Decompose;
using Alpha_Build.Components.Tool;
using Alpha_Build.Kernel;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Params;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Alpha_Build.Tests
{
    public class UnitTests
    {
        /// <summary>
        /// The expected anchor (5, 2) is the insertion point (1500, 600) counted in steps of 300.
        /// </summary>
        [Fact]
        public async Task Decompose_gives_the_anchor_and_the_corners_of_a_turned_block()
        {
            var doc = await Host.NewDoc();
            var def = Host.Block(doc, "Decompose", 600, 300);
            // The matrix product applies the rotation first, so the 600 x 300 rectangle turns to x
            // -300..0, y 0..600 and is then shifted to x 1200..1500, y 600..1200, which gives the
            // four expected corners.
            var turn = Transform.Translation(1500, 600, 0) * Transform.Rotation(Math.PI / 2, Point3d.Origin);
            var unit = new GH_Unit(Host.Place(doc, def, turn));

            var outputs = Host.Solve(new Decompose__Unit(), unit);

            var anchor = ((GH_XY)outputs[0].Single()).Value;
            Assert.Equal((5, 2), (anchor.X, anchor.Y));
            // Corners are sorted so the check does not depend on the order the component emits
            // them.
            var corners = outputs[3].Cast<GH_Point>().Select(p => (p.Value.X, p.Value.Y)).OrderBy(p => p).ToList();
            Assert.Equal(new[] { (1200.0, 600.0), (1200.0, 1200.0), (1500.0, 600.0), (1500.0, 1200.0) }, corners);

            // No unit given: it does not solve.
            Assert.All(Host.Solve(new Decompose__Unit()), Assert.Empty);
        }

        /// <summary>
        /// The component is added to a live GH_Document rather than solved once, so these checks
        /// see how it reacts to document events.
        /// </summary>
        [Fact]
        public async Task Unit_Pipeline_lists_the_blocks_and_solves_again_on_open_and_after_undo_of_an_alpha_change()
        {
            var doc = await Host.NewDoc();
            var def = Host.Block(doc, "Pipe", 600, 300);
            Host.Place(doc, def, Transform.Translation(900, 300, 0));
            // An ordinary block is listed beside the Alpha one.
            var chair = doc.InstanceDefinitions.Add("Chair", "", Point3d.Origin, new[] { new Rectangle3d(Plane.WorldXY, 300, 300).ToNurbsCurve() }, new[] { new ObjectAttributes() });
            doc.Objects.AddInstanceObject(chair, Transform.Translation(300, 0, 0), new ObjectAttributes());
            var gh = new GH_Document();
            var pipe = new Unit_Pipeline();
            gh.AddObject(pipe, true);
            try
            {
                // Tuples are (definition name, anchor X, anchor Y, orientation value); the Chair
                // placed at (300, 0) has anchor (1, 0).
                Assert.Equal(new[] { ("AlphaBuild Pipe", 3, 1, 0), ("Chair", 1, 0, 0) }, Listed(pipe));
                Assert.Empty(pipe.RuntimeMessages(GH_RuntimeMessageLevel.Error));

                // Mirror, then a quarter turn, then the shift: the block ends at x 1200..1500, y
                // 0..600 with an insertion point of (1500, 600), so it is listed with anchor (5,
                // 2) and the mirrored orientation QTM(QM.B, true).
                Host.Place(doc, def, Transform.Translation(1500, 600, 0) * Transform.Rotation(Math.PI / 2, Point3d.Origin) * Transform.Mirror(Plane.WorldYZ));
                // Placing alone does not re-solve: the output still holds the two earlier units
                // until the undo record ends.
                Assert.Equal(2, Host.Outputs(pipe)[0].Count);
                Undo(doc);
                Assert.Equal(new[] { ("AlphaBuild Pipe", 3, 1, 0), ("Chair", 1, 0, 0), ("AlphaBuild Pipe", 5, 2, new QTM(QM.B, true).Value) }, Listed(pipe));

                // A change to no Alpha block, or one while the document is locked, solves nothing.
                var listed = Host.Outputs(pipe)[0][0];
                // Adding a plain curve and ending its record must leave the output untouched,
                // which the Assert.Same after the locked steps also covers.
                doc.Objects.Add(new Rectangle3d(Plane.WorldXY, 10, 10).ToNurbsCurve(), null);
                Undo(doc);
                // With the context locked, neither the undo record nor the opened file makes the
                // component solve, so the first listed unit stays the same object.
                gh.Context = GH_DocumentContext.Lock;
                Host.Place(doc, def, Transform.Identity);
                Undo(doc);
                RhinoDoc.Open("plan.3dm", out _);
                Assert.Same(listed, Host.Outputs(pipe)[0][0]);

                gh.Context = GH_DocumentContext.Unlock;
                // After unlocking, opening the file makes the component solve again, and its list
                // output is then empty.
                RhinoDoc.Open("plan.3dm", out _);
                Assert.Empty(Host.Outputs(pipe)[0]);
            }
            finally { gh.RemoveObject(pipe, false); }
        }

        /// <summary>
        /// Blocks are 600 x 300 at (0, 0), (600, 0) and (0, 300), so their centres are (300, 150),
        /// (900, 150) and (300, 450).
        /// </summary>
        [Fact]
        public async Task Connection_Lines_joins_the_centres_of_adjacent_units()
        {
            var doc = await Host.NewDoc();
            var def = Host.Block(doc, "Room", 600, 300);
            var units = new[] { (0, 0), (600, 0), (0, 300) }
                .Select(p => new GH_Unit(Host.Place(doc, def, Transform.Translation(p.Item1, p.Item2, 0)))).ToArray();

            // Connection_Lines takes both the units and a Building made from them.
            var building = new Building(units.Select(u => u.Value).ToArray());
            var outputs = Host.Solve(new Connection_Lines(), units, new GH_Building(building));

            // One line for each adjacent pair; the two units that only touch at a corner are not joined.
            // The visible second output shows the same lines as the hidden first.
            foreach (var output in outputs.Take(2))
                Assert.Equal(new[] { ((300.0, 150.0), (300.0, 450.0)), ((300.0, 150.0), (900.0, 150.0)) }, output.Cast<GH_Line>()
                    .Select(l => new[] { (l.Value.From.X, l.Value.From.Y), (l.Value.To.X, l.Value.To.Y) }.OrderBy(p => p).ToArray())
                    .Select(l => (l[0], l[1])).OrderBy(l => l).ToList());
        }

        /// <summary>
        /// OffBlock leaves both blocks offset to (40, 40). FitScaleAll moves only the 610-wide
        /// block back to its base point, and the 600-wide one keeps its offset.
        /// </summary>
        [Fact]
        public async Task Fit_Scale_moves_an_odd_sized_block_s_geometry_onto_its_base_point()
        {
            var doc = await Host.NewDoc();
            var odd = OffBlock(doc, "Odd", 610);
            var even = OffBlock(doc, "Even", 600);

            AlphaManager.FitScaleAll();

            Assert.Equal((0.0, 0.0), Min(odd));
            Assert.Equal((40.0, 40.0), Min(even));
        }

        /// <summary>
        /// The instance at (310, 640) is moved to the grid point (300, 600), and the 610-wide
        /// block's geometry is moved back to (0, 0).
        /// </summary>
        [Fact]
        public async Task Fit_and_Locate_fits_the_blocks_and_moves_their_instances_onto_the_grid()
        {
            var doc = await Host.NewDoc();
            var def = OffBlock(doc, "Locate", 610);
            var instance = Host.Place(doc, def, Transform.Translation(310, 640, 0));

            AlphaManager.FitAndLocate();

            Assert.Equal((0.0, 0.0), Min(def));
            Assert.Equal(new Point3d(300, 600, 0), instance.InsertionPoint);
        }

        /// <summary>
        /// (160, -140) goes to (300, 0) and (1510, 590) to (1500, 600). The object count of 2 shows
        /// the instances are moved in place rather than copied.
        /// </summary>
        [Fact]
        public async Task Modular_Position_moves_every_instance_onto_the_grid()
        {
            var doc = await Host.NewDoc();
            var def = Host.Block(doc, "Grid", 600, 300);
            var plain = Host.Place(doc, def, Transform.Translation(160, -140, 0));
            var turned = Host.Place(doc, def, Transform.Translation(1510, 590, 0) * Transform.Rotation(Math.PI / 2, Point3d.Origin));

            AlphaManager.EnsureModularPosition();

            Assert.Equal(new Point3d(300, 0, 0), plain.InsertionPoint);
            Assert.Equal(new Point3d(1500, 600, 0), turned.InsertionPoint);
            Assert.Equal(2, doc.Objects.Count);
        }

        /// <summary>
        /// Only A1 and C1 are put in the cache through Of, so only they get the letters G and H; B1
        /// keeps its name with the "AlphaBuild " prefix.
        /// </summary>
        [Fact]
        public async Task Auto_Rename_All_Proxies_renames_only_the_cached_prototypes()
        {
            var doc = await Host.NewDoc();
            var defs = new[] { "A1", "B1", "C1" }.Select(n => Host.Block(doc, n, 300, 300)).ToArray();
            AlphaManager.Of("A1");
            AlphaManager.Of("C1");

            AlphaManager.AutoRenameProxies();

            // Names are sorted before the check because the order in which cached prototypes are
            // renamed is not fixed here.
            Assert.Equal(new[] { "G", "H" }, new[] { defs[0].Name, defs[2].Name }.OrderBy(n => n));
            Assert.Equal("AlphaBuild B1", defs[1].Name);
        }

        /// <summary>
        /// Every definition is renamed, and the letters follow the order of the definition table.
        /// </summary>
        [Fact]
        public async Task Auto_Rename_All_Blocks_renames_every_definition_in_table_order()
        {
            var doc = await Host.NewDoc();
            foreach (var n in new[] { "A2", "B2", "C2" }) Host.Block(doc, n, 300, 300);

            AlphaManager.AutoRenameBlocks();

            Assert.Equal(new[] { "G", "H", "I" }, doc.InstanceDefinitions.Select(d => d.Name));
        }

        /// <summary>
        /// With 26 definitions, the list compared is ALPHABET plus "G1", so ALPHABET holds 25 names
        /// and the 26th definition gets "G1".
        /// </summary>
        [Fact]
        public async Task Auto_Rename_goes_on_past_the_25_letters()
        {
            var doc = await Host.NewDoc();
            var defs = Enumerable.Range(0, 26).Select(i => Host.Block(doc, "P" + i, 300, 300)).ToArray();
            var cached = defs.Select(d => AlphaManager.Of(d.Id)).ToList()[25];
            AlphaManager.AutoRenameProxies();
            Assert.Equal(AlphaManager.ALPHABET.Append("G1").OrderBy(n => n), defs.Select(d => d.Name).OrderBy(n => n));
            // After renaming, Of by the same Id returns a new prototype, so the cached entry has
            // been replaced.
            Assert.NotSame(cached, AlphaManager.Of(defs[25].Id));

            doc = await Host.NewDoc();
            foreach (var i in Enumerable.Range(0, 26)) Host.Block(doc, "B" + i, 300, 300);
            AlphaManager.AutoRenameBlocks();
            // Without the cache, names again follow table order, so "G1" lands on the last
            // definition.
            Assert.Equal(AlphaManager.ALPHABET.Append("G1"), doc.InstanceDefinitions.Select(d => d.Name));
        }

        [Fact]
        public async Task Update_Grid_and_SetScope_set_the_grid_and_snap_spacing()
        {
            var doc = await Host.NewDoc();
            var viewport = doc.Views.ActiveView.ActiveViewport;
            // SetGrid sets both grid and snap spacing of the active viewport's construction plane
            // to 300.
            AlphaManager.SetGrid();
            Assert.Equal((300.0, 300.0), (viewport.GetConstructionPlane().GridSpacing, viewport.GetConstructionPlane().SnapSpacing));
            try
            {
                AlphaManager.SetScope(450);
                Assert.Equal(450, AlphaManager.GlobalScope);
                Assert.Equal((450.0, 450.0), (viewport.GetConstructionPlane().GridSpacing, viewport.GetConstructionPlane().SnapSpacing));
            }
            finally { await Host.NewDoc(); }
        }

        [Fact]
        public async Task Block_Prototype_and_Frame_prompts_take_the_selected_objects_and_cancel_without()
        {
            var doc = await Host.NewDoc();
            var def = Host.Block(doc, "Pick", 600, 300);
            var block = new Param_Block();
            var proto = new Param_Prototype();
            var frame = new Param_Frame();
            Assert.All(new[] { block.PromptSingular(), block.PromptPlural(), proto.PromptSingular(), proto.PromptPlural(), frame.PromptSingular() },
                r => Assert.Equal(GH_GetterResult.cancel, r));

            var a = Host.Place(doc, def, Transform.Translation(300, 0, 0));
            var b = Host.Place(doc, def, Transform.Translation(900, 0, 0));
            a.Select(true);
            b.Select(true);

            // The singular block prompt keeps only the first selected instance, a; the plural one
            // keeps a and b in selection order.
            Assert.Equal(GH_GetterResult.success, block.PromptSingular());
            Assert.Equal(a.Id, ((GH_Block_Instance)block.PersistentData.AllData(true).Single()).ReferenceID);
            Assert.Equal(GH_GetterResult.success, block.PromptPlural());
            Assert.Equal(new[] { a.Id, b.Id }, block.PersistentData.AllData(true).Cast<GH_Block_Instance>().Select(i => i.ReferenceID));
            Assert.Equal(GH_GetterResult.success, proto.PromptSingular());
            Assert.Equal("Pick", ((GH_Prototype)proto.PersistentData.AllData(true).Single()).Value.Name);
            // Two instances of one block give one prototype.
            Assert.Equal(GH_GetterResult.success, proto.PromptPlural());
            Assert.Equal("Pick", ((GH_Prototype)proto.PersistentData.AllData(true).Single()).Value.Name);
            Assert.Equal(GH_GetterResult.success, frame.PromptSingular());
            var f = ((GH_Frame)frame.PersistentData.AllData(true).Single()).Value;
            // The two instances cover x 300..1500, y 0..300, so the frame starts at cell (1, 0)
            // and is 4 cells wide and 1 high in 300 steps.
            Assert.Equal((1, 0, 4, 1), (f.Location.X, f.Location.Y, f.X, f.Y));
        }

        [Fact]
        public async Task A_cached_prototype_is_found_again_by_its_short_name()
        {
            var doc = await Host.NewDoc();
            var def = Host.Block(doc, "Named", 600, 300);
            var cached = AlphaManager.Of(def.Id);

            Assert.Same(cached, AlphaManager.Of("Named"));

            // Exonerate drops it under both keys, so the name builds it again.
            AlphaManager.Exonerate(cached);
            // The rebuilt prototype is cached again under the Id as well as the name.
            var rebuilt = AlphaManager.Of("Named");
            Assert.NotSame(cached, rebuilt);
            Assert.Same(rebuilt, AlphaManager.Of(def.Id));
        }

        /// <summary>
        /// For each of the eight QTM values, the transform built by XFromAdapter is placed and read
        /// back through GH_Unit. Orientation, transform and bound must all match.
        /// </summary>
        [Fact]
        public async Task A_unit_s_transform_and_orientation_agree_with_its_block_for_all_eight_orientations()
        {
            var doc = await Host.NewDoc();
            var def = Host.Block(doc, "Turn", 600, 300);
            foreach (var q in QTM.Collection)
            {
                var xform = XFromAdapter.ToTransForm(q, new Point3d(1500, 600, 0));
                var block = Host.Place(doc, def, xform);
                var unit = new GH_Unit(block).Value;

                Assert.Equal(q, unit.Orientation);
                Assert.Equal(xform, unit.GetTransform());
                // Corners are rounded to 6 decimals because rotated bounding boxes carry
                // floating-point noise.
                Assert.Equal(Corners(block.Geometry.GetBoundingBox(true)), Corners(unit.Bound.ToRectangle().BoundingBox));
            }

            // A 45-degree turn is not one of the supported orientations, so AlphaXForm throws.
            var ex = Assert.Throws<Exception>(() => Transform.Rotation(Math.PI / 4, Point3d.Origin).AlphaXForm());
            Assert.Equal("The given transform is not supported by Alpha^Build", ex.Message);
        }

        /// <summary>
        /// Reads the pipeline's first output as (definition name, anchor X, anchor Y, orientation
        /// value) tuples.
        /// </summary>
        private static (string, int, int, int)[] Listed(GH_Component pipe)
            => Host.Outputs(pipe)[0].Cast<GH_Unit>()
                .Select(u => (u.Value.Proxy.Def.Name, u.Value.Anchor.X, u.Value.Anchor.Y, u.Value.Orientation.Value)).ToArray();

        /// <summary>An undo record ends as a command does.</summary>
        private static void Undo(RhinoDoc doc) => doc.EndUndoRecord(doc.BeginUndoRecord("test"));

        /// <summary>A cached block whose width x 300 rectangle was then moved off its base point to (40, 40).</summary>
        private static InstanceDefinition OffBlock(RhinoDoc doc, string name, double width)
        {
            // Of is called before the geometry is moved, so the cached prototype sees the block as
            // it was first built.
            var def = Host.Block(doc, name, width, 300);
            AlphaManager.Of(name);
            var curve = new Rectangle3d(Plane.WorldXY, width, 300).ToNurbsCurve();
            curve.Transform(Transform.Translation(40, 40, 0));
            doc.InstanceDefinitions.ModifyGeometry(def.Index, new GeometryBase[] { curve }, new[] { new ObjectAttributes() });
            return def;
        }

        private static (double, double) Min(InstanceDefinition def)
        {
            // Single requires the definition to hold exactly one object; OffBlock always leaves
            // one rectangle.
            var box = def.GetObjects().Single().Geometry.GetBoundingBox(true);
            return (box.Min.X, box.Min.Y);
        }

        private static (double, double, double, double) Corners(BoundingBox box)
            => (Math.Round(box.Min.X, 6), Math.Round(box.Min.Y, 6), Math.Round(box.Max.X, 6), Math.Round(box.Max.Y, 6));
    }
}
