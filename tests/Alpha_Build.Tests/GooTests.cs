/*
 * Checks the goo wrappers for placed blocks, units, cells, prototypes, block definitions, frames,
 * XY and QTM values. Each must write to a GH_LooseChunk and read back, convert into the params a
 * wire would feed, and, for units and block instances, bake or draw as expected. Most tests start
 * from Placed, which opens a new document through Host, defines a 600 x 300 block and places it
 * with Turn. Results are compared after R rounds x and y to whole numbers, or after F flattens a
 * Frame, so small floating-point differences cannot break exact comparisons. RoundTrip and Cast
 * assert that their step succeeds, while Into returns null so a test can expect a refusal.
 */
using Alpha_Build.Kernel;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Params;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Alpha_Build.Tests
{
    public class GooTests
    {
        // A 600 x 300 block (2 x 1 modules at scope 300) turned a quarter and moved to (1500, 600):
        // it covers x 1200..1500, y 600..1200.
        static readonly Transform Turn = Transform.Translation(1500, 600, 0) * Transform.Rotation(Math.PI / 2, Point3d.Origin);

        /// <summary>
        /// Each call makes a fresh active document and appends six hex digits of a new Guid to the
        /// block name, so blocks made by different tests are unlikely to share a name. The instance
        /// is placed with Turn.
        /// </summary>
        static async Task<(RhinoDoc, InstanceDefinition, InstanceObject)> Placed(string name)
        {
            var doc = await Host.NewDoc();
            var def = Host.Block(doc, name + Guid.NewGuid().ToString("N").Substring(0, 6), 600, 300);
            return (doc, def, Host.Place(doc, def, Turn));
        }

        /// <summary>
        /// Writes the goo into a fresh loose chunk and reads it into back, the empty instance the
        /// caller supplies, asserting that both calls return true. The filled instance is returned
        /// so the caller can compare its Value with the original.
        /// </summary>
        static T RoundTrip<T>(IGH_Goo goo, T back) where T : IGH_Goo
        {
            var chunk = new GH_LooseChunk("goo");
            Assert.True(goo.Write(chunk));
            Assert.True(back.Read(chunk));
            return back;
        }

        /// <summary>
        /// Starts from default(T), which is null for the goo classes used here, and lets the goo's
        /// CastTo fill it. The type name is the assertion message, so a failed cast names its
        /// target type.
        /// </summary>
        static T Cast<T>(IGH_Goo goo)
        {
            T target = default;
            Assert.True(goo.CastTo(ref target), typeof(T).Name);
            return target;
        }

        /// <summary>The goo a param holds after the data is put in, as a wire puts it; null when it does not convert.</summary>
        static T Into<T>(GH_Param<T> param, object data) where T : class, IGH_Goo
        {
            // Clearing first leaves exactly one item after the add, which Single relies on.
            param.ClearData();
            param.AddVolatileData(new GH_Path(0), 0, data);
            // AllData(false) keeps null entries, so data the param cannot convert comes back as
            // null instead of leaving nothing, which would make Single throw.
            return (T)param.VolatileData.AllData(false).Single();
        }

        /// <summary>
        /// Drops z and rounds x and y. Tuples compare by value, so an expected pair such as
        /// (1350.0, 900.0) can be written inline.
        /// </summary>
        static (double, double) R(Point3d p) => (Math.Round(p.X), Math.Round(p.Y));
        static (double, double) R(Vector3d v) => (Math.Round(v.X), Math.Round(v.Y));
        /// <summary>
        /// The placed block's footprint, x 1200..1500 and y 600..1200, divided by 300 gives (4, 2,
        /// 1, 2).
        /// </summary>
        static (int, int, int, int) F(Frame f) => (f.Location.X, f.Location.Y, f.X, f.Y);

        [Fact]
        public async Task Unit_writes_a_reference_or_its_value_and_reads_it_back()
        {
            var (doc, def, obj) = await Placed("GooUnitIO");
            var chunk = new GH_LooseChunk("unit");
            Assert.True(new GH_Unit(obj).Write(chunk));
            // A unit made from a document object writes two items.
            Assert.Equal(2, chunk.ItemCount);
            var back = new GH_Unit();
            Assert.True(back.Read(chunk));
            Assert.Equal(obj.Id, back.ReferenceID);
            // The test calls LoadGeometry with the document before it checks Value's proxy, bound
            // and orientation.
            Assert.True(back.LoadGeometry(doc));
            Assert.Same(AlphaManager.Of(def.Id), back.Value.Proxy);
            // The location is 1200 / 300 = 4 and 600 / 300 = 2. The turned 600 x 300 block spans
            // 300 by 600, which gives 1 by 2.
            Assert.Equal((4, 2, 1, 2), F(back.Value.Bound));
            Assert.Equal(new QTM(1), back.Value.Orientation);

            // A unit built from values, with no document object, keeps Id 7, location (3, 1) and
            // QTM(5) through the round trip, and its proxy comes back as the same object.
            var made = new GH_Unit(new Instance_Unit(7, new XY(3, 1), new QTM(5), AlphaManager.Of(def.Id)));
            var read = RoundTrip(made, new GH_Unit()).Value;
            Assert.Equal((7, 3, 1), (read.Id, read.Bound.Location.X, read.Bound.Location.Y));
            Assert.Equal(new QTM(5), read.Orientation);
            Assert.Same(made.Value.Proxy, read.Proxy);
        }

        [Fact]
        public async Task Unit_casts_to_point_vector_orientation_transform_id_and_prototype_and_bakes()
        {
            var (doc, def, obj) = await Placed("GooUnitCast");
            var unit = new GH_Unit(obj);

            // (1350, 900) is the block's centre (300, 150) under Turn: the quarter turn gives
            // (-150, 300) and the move adds (1500, 600).
            Assert.Equal((1350.0, 900.0), R(Into(new Param_Point(), unit).Value));
            // (300, 600) matches the turned footprint's extent in x and y.
            Assert.Equal((300.0, 600.0), R(Cast<GH_Vector>(unit).Value));
            Assert.Equal(new QTM(1), Into(new Param_QTM(), unit).Value);
            // The far corner (600, 300) turns to (-300, 600) and moves to (1200, 1200), so the
            // unit's transform agrees with Turn at that point.
            Assert.Equal((1200.0, 1200.0), R(Into(new Param_Transform(), unit).Value * new Point3d(600, 300, 0)));
            // -1 is the Id of a unit made from a document object; the cell test reads the same -1.
            Assert.Equal(-1, Cast<GH_Integer>(unit).Value);
            Assert.Same(AlphaManager.Of(def.Id), Into(new Param_Prototype(), unit).Value);

            // Baking adds a new instance of the same definition, checked through the same far
            // corner.
            Assert.True(unit.BakeGeometry(doc, new ObjectAttributes(), out var id));
            var baked = (InstanceObject)doc.Objects.FindId(id);
            Assert.Equal(def.Id, baked.InstanceDefinition.Id);
            Assert.Equal((1200.0, 1200.0), R(baked.InstanceXform * new Point3d(600, 300, 0)));
        }

        [Fact]
        public async Task Block_instance_reads_back_its_reference_and_casts_as_its_param_promises()
        {
            var doc = await Host.NewDoc();
            var def = Host.Block(doc, "GooBlock" + Guid.NewGuid().ToString("N").Substring(0, 6), 600, 300);
            // Transforms apply right to left: scale by 2 in x and 3 in y, then turn, then move.
            // The origin still lands on (1500, 600).
            var stretch = Transform.Translation(1500, 600, 0) * Transform.Rotation(Math.PI / 2, Point3d.Origin)
                * Transform.Scale(Plane.WorldXY, 2, 3, 1);
            var obj = Host.Place(doc, def, stretch);
            var block = new GH_Block_Instance(obj);

            var back = RoundTrip(block, new GH_Block_Instance());
            Assert.Equal(obj.Id, back.ReferenceID);
            Assert.True(back.LoadGeometry(doc));
            // The transform read back equals the placed one exactly, since == compares all sixteen
            // entries.
            Assert.Equal(obj.InstanceXform, back.Xform);

            Assert.Equal(obj.Id, Cast<GH_Guid>(block).Value);
            Assert.Equal(obj.InstanceXform, Cast<GH_Transform>(block).Value);
            Assert.Equal(def.Id, Cast<GH_BlockDef>(block).Value.Id);
            // The point param receives the insertion point, the image of the origin, rather than
            // the footprint's centre that a unit gives.
            Assert.Equal((1500.0, 600.0), R(Into(new Param_Point(), block).Value));
            var plane = Cast<GH_Plane>(block).Value;
            Assert.Equal((1500.0, 600.0), R(plane.Origin));
            // The x axis, scaled to (2, 0) and then turned, points along +y. It rounds to (0, 1),
            // so the plane's axis has length near 1 rather than carrying the scale.
            Assert.Equal((0.0, 1.0), R(plane.XAxis));
            // The expected 2 is the x scale factor, compared to nine decimal places.
            Assert.Equal(2, Cast<GH_Number>(block).Value, 9);
            Assert.Equal(def.Index, Cast<GH_Integer>(block).Value);
            // The result is false for this scaled placement and true for one that is only turned
            // and moved.
            Assert.False(Cast<GH_Boolean>(block).Value);
            Assert.True(Cast<GH_Boolean>(new GH_Block_Instance(Host.Place(doc, def, Turn))).Value);
        }

        [Fact]
        public async Task Block_instance_bakes_its_block_and_draws_its_curves_and_box_corners()
        {
            var (doc, def, obj) = await Placed("GooBlockBake");
            var block = new GH_Block_Instance(obj);

            Assert.True(block.BakeGeometry(doc, new ObjectAttributes(), out var id));
            var baked = (InstanceObject)doc.Objects.FindId(id);
            Assert.Equal(def.Id, baked.InstanceDefinition.Id);
            Assert.Equal(obj.InstanceXform, baked.InstanceXform);

            var pipeline = new DisplayPipeline();
            // The pipeline records what it is asked to draw, so the test can pick out the single
            // curve and the point markers.
            block.DrawViewportWires(new GH_PreviewWireArgs(pipeline, Color.Black, 2));
            var curve = (Curve)pipeline.Drawn.Single(d => d is Curve);
            var box = curve.GetBoundingBox(true);
            // The curve's box is the footprint that Turn gives the 600 x 300 rectangle.
            Assert.Equal(((1200.0, 600.0), (1500.0, 1200.0)), (R(box.Min), R(box.Max)));
            var corners = pipeline.Drawn.OfType<Point3d>().ToList();
            // Eight box corners are drawn. With z dropped and x and y rounded, they fall onto the
            // four plan corners; Distinct and OrderBy (x first, then y) reduce them to the
            // expected list.
            Assert.Equal(8, corners.Count);
            Assert.Equal(new[] { (1200.0, 600.0), (1200.0, 1200.0), (1500.0, 600.0), (1500.0, 1200.0) },
                corners.Select(R).Distinct().OrderBy(p => p));
        }

        [Fact]
        public async Task Prototype_and_block_definition_read_back_by_name()
        {
            var (_, def, _) = await Placed("GooProto");
            var proto = new GH_Prototype(def);
            // Reading a prototype back yields the very same object rather than a rebuilt one.
            Assert.Same(proto.Value, RoundTrip(proto, new GH_Prototype()).Value);

            var blockDef = new GH_BlockDef(def);
            var read = RoundTrip(blockDef, new GH_BlockDef());
            Assert.Equal(def.Id, read.Value.Id);
            // The definition read back by name has the same Id and the same bounding box.
            Assert.Equal(blockDef.BBox.BoundingBox, read.BBox.BoundingBox);
        }

        [Fact]
        public async Task Cell_comes_from_a_unit_goes_back_and_reads_back()
        {
            var (_, def, obj) = await Placed("GooCell");
            var unit = new GH_Unit(obj);
            // Converting a unit into a cell param keeps the same underlying object, and converting
            // the cell back into a unit param does too.
            var cell = Into(new Param_CP(), unit);
            Assert.Same(unit.Value, cell.Value);
            Assert.Same(unit.Value, Into(new Param_Unit(), cell).Value);

            var read = RoundTrip(cell, new GH_CP()).Value;
            // After the round trip the cell keeps Id -1, and its InsertationNode (4, 2) is the
            // unit's frame location.
            Assert.Equal((-1, 4, 2), (read.Id, read.InsertationNode.X, read.InsertationNode.Y));
            Assert.Equal(unit.Value.Orientation, read.Orientation);
            Assert.Same(unit.Value.Proxy, read.Proxy);
        }

        [Fact]
        public async Task XY_comes_from_text_frame_point_and_unit_and_reads_back()
        {
            var (_, def, obj) = await Placed("GooXY");
            var param = new Param_XY();
            // Parenthesised text with a comma parses, signs included; words give null.
            Assert.Equal(new XY(3, -4), Into(param, new GH_String("(3,-4)")).Value);
            Assert.Null(Into(param, new GH_String("three, four")));
            // A frame gives its location (2, 3), not its size.
            Assert.Equal(new XY(2, 3), Into(param, new GH_Frame(new Frame(2, 3, 4, 5))).Value);
            // A point is divided by the scope of 300: 900 / 300 = 3 and 1200 / 300 = 4.
            Assert.Equal(new XY(3, 4), Into(param, new GH_Point(new Point3d(900, 1200, 0))).Value);
            Assert.Equal(new XY(4, 2), Into(param, new GH_Unit(obj)).Value);

            Assert.Equal(new XY(3, -4), RoundTrip(new GH_XY(new XY(3, -4)), new GH_XY()).Value);
        }

        [Fact]
        public async Task Frame_comes_from_text_rectangle_box_prototype_and_unit_and_reads_back()
        {
            var (_, def, obj) = await Placed("GooFrame");
            var param = new Param_Frame();
            // The text gives size 2x3 at (4, 5), so F reads (4, 5, 2, 3).
            Assert.Equal((4, 5, 2, 3), F(Into(param, new GH_String("Frame 2x3 (4,5)")).Value));
            Assert.Null(Into(param, new GH_String("two by three")));
            var corner = Plane.WorldXY;
            corner.Origin = new Point3d(300, 600, 0);
            // A rectangle from (300, 600) measuring 900 by 600, divided by 300, gives location (1,
            // 2) and size (3, 2). The box over the same area gives the same frame.
            Assert.Equal((1, 2, 3, 2), F(Into(param, new GH_Rectangle(new Rectangle3d(corner, 900, 600))).Value));
            Assert.Equal((1, 2, 3, 2), F(Into(param, new GH_Box(new Box(new BoundingBox(300, 600, 0, 1200, 1200, 300)))).Value));
            // The prototype's untransformed 600 x 300 block at the origin gives (0, 0, 2, 1).
            Assert.Equal((0, 0, 2, 1), F(Into(param, new GH_Prototype(def)).Value));
            Assert.Equal((4, 2, 1, 2), F(Into(param, new GH_Unit(obj)).Value));

            Assert.Equal((4, -5, 2, 3), F(RoundTrip(new GH_Frame(new Frame(4, -5, 2, 3)), new GH_Frame()).Value));
        }

        [Fact]
        public void Orientation_comes_from_an_integer_and_a_transform()
        {
            var param = new Param_QTM();
            // The expected values are the inputs less 8: 11 gives 3 and 13 gives 5.
            Assert.Equal(new QTM(3), Into(param, new GH_Integer(11)).Value);
            Assert.Equal(new QTM(5), Into(param, new GH_Integer(13)).Value);
            // The mirror in the YZ plane acts first, negating x, and the three-quarter turn
            // follows. This pair is expected to give QTM(7).
            var turnedMirror = Transform.Rotation(3 * Math.PI / 2, Point3d.Origin) * Transform.Mirror(Plane.WorldYZ);
            Assert.Equal(new QTM(7), Into(param, new GH_Transform(turnedMirror)).Value);
            // Turn, translation included, gives QTM(1), the same orientation as the unit placed
            // with it.
            Assert.Equal(new QTM(1), Into(param, new GH_Transform(Turn)).Value);
        }

        [Fact]
        public async Task Block_goo_takes_a_document_object_or_another_wrapper_and_saves_a_bare_reference()
        {
            var (_, def, obj) = await Placed("GooBare");
            // The param takes the document's InstanceObject directly, and the result holds that
            // object's transform.
            var taken = Into(new Param_Block(), obj);
            Assert.True(taken.IsValid);
            Assert.Equal(obj.InstanceXform, taken.Xform);

            // Built from a definition Id, attributes and a transform, with no document object, the
            // goo still writes, reads back valid and keeps its definition and transform.
            var bare = RoundTrip(new GH_Block_Instance(def.Id, new ObjectAttributes(), Turn), new GH_Block_Instance());
            Assert.True(bare.IsValid);
            Assert.Equal((def.Id, Turn), (bare.DEF.Value.Id, bare.Xform));

            var fresh = new GH_BlockDef();
            // CastFrom accepts another GH_BlockDef and takes its definition, but refuses an
            // integer.
            Assert.True(fresh.CastFrom(new GH_BlockDef(def)));
            Assert.Equal(def.Id, fresh.Value.Id);
            Assert.False(new GH_BlockDef(def).CastFrom(new GH_Integer(1)));
        }

        [Fact]
        public void Empty_goo_shows_its_type_and_declines_to_save()
        {
            // An empty GH_CP prints CPP.
            Assert.Equal("CPP", new GH_CP().ToString());
            foreach (IGH_Goo empty in new IGH_Goo[] { new GH_Prototype(), new GH_BlockDef(), new GH_XY(), new GH_Frame() })
                Assert.False(empty.Write(new GH_LooseChunk("empty")), empty.TypeName);
        }
    }
}
