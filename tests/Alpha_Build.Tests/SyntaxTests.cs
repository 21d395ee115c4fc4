/*
 * Tests the syntax components on stories built from two test blocks, with a module of 300 units.
 * Generate_Syntax turns placed units into a proxy table, cells and a syntax tree.
 * Reconstruct_By_Syntax lays holder frames out again from a tree. GH_Syntax carries a tree through
 * parameters and through Grasshopper's chunk writing and reading. Frames are compared as (x, y,
 * width, height) tuples in modules: a 600 by 300 block is 2 by 1.
 */
using Alpha_Build.Components.Genesis;
using Alpha_Build.Components.Tool;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Kernel.Syntax;
using Alpha_Build.Params;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Alpha_Build.Tests
{
    public class SyntaxTests
    {
        /// <summary>
        /// Blocks A (2x1 modules) and B (1x3) placed as units meeting corner to corner, some turned;
        /// the last one only touches a turned unit diagonally, which is no adjacency, so it is dropped.
        /// </summary>
        static async Task<GH_Story> Story()
        {
            var doc = await Host.NewDoc();
            var a = Host.Block(doc, "SyntaxA", 600, 300);
            var b = Host.Block(doc, "SyntaxB", 300, 900);
            // The product applies the turn about the origin first and the move second. For
            // example, A turned a quarter turn spans x -300..0 and y 0..600, so moved by (1200,
            // 300) it covers modules x 3, width 1, height 2.
            GH_Unit Put(InstanceDefinition def, double x, double y, double turn)
                => new GH_Unit(Host.Place(doc, def, Transform.Translation(x, y, 0) * Transform.Rotation(turn, Point3d.Origin)));
            var units = new List<GH_Unit>
            {
                Put(a, 300, 300, 0), Put(b, 0, 300, 0), Put(a, 1200, 300, Math.PI / 2),
                Put(a, 900, 900, Math.PI), Put(b, 1200, 300, 0), Put(b, 1200, 900, 0),
            };
            // The story is built without a second argument, passed as null.
            return new GH_Story(units, null);
        }

        /// <summary>
        /// A syntax goo's script variable is the SyntaxTree itself.
        /// </summary>
        static SyntaxTree Tree(IGH_Goo goo) => (SyntaxTree)goo.ScriptVariable();

        static (int, int, int, int) F(Frame f) => (f.Location.X, f.Location.Y, f.X, f.Y);

        static List<(int, int, int, int)> Holders(List<IGH_Goo> output) => output.Select(g => F(((GH_Frame)g).Value)).ToList();

        [Fact]
        public async Task Generate_Syntax_gives_the_proxy_table_cells_and_syntax_of_a_story()
        {
            // The outputs are, in order, the proxy table, the cells and the syntax.
            var outputs = Host.Solve(new Generate_Syntax(), await Story());

            Assert.Equal(new[] { "SyntaxA|60000x30000", "SyntaxB|30000x90000" }, outputs[0].Select(g => g.ToString()));
            var cells = outputs[1].Select(g => (SyntaxCell)g.ScriptVariable()).Select(c => (c.Proxy.Name, c.Orientation.Value, F(c.Border)));
            // Five cells for six units, offset so the smallest x and y are zero: B at (0, 300)
            // becomes (0, 0, 1, 3).
            Assert.Equal(new[]
            {
                ("SyntaxA", 0, (1, 0, 2, 1)), ("SyntaxB", 0, (0, 0, 1, 3)), ("SyntaxA", 1, (3, 0, 1, 2)),
                ("SyntaxA", 2, (1, 1, 2, 1)), ("SyntaxB", 0, (4, 0, 1, 3)),
            }, cells);
            // First cell without datum; the others name the cell and the half-side they are placed on.
            Assert.Equal("_00D!00B 00C 02B ", Tree(outputs[2].Single()).ToString());
        }

        [Fact]
        public async Task Units_not_connected_to_the_first_leave_the_story_s_anchor_and_adjacencies()
        {
            var doc = await Host.NewDoc();
            // The two blocks have the same size but different names, so the proxy table shows
            // which pair was kept.
            var (a, b) = (Host.Block(doc, "Apart", 600, 300), Host.Block(doc, "Away", 600, 300));
            // Two pairs of side-by-side units; the second pair, of another block, lies apart below and to the left.
            var units = new[] { (a, 0, 0), (a, 600, 0), (b, -1800, -900), (b, -1200, -900) }
                .Select(p => new GH_Unit(Host.Place(doc, p.Item1, Transform.Translation(p.Item2, p.Item3, 0)))).ToList();
            var story = new GH_Story(units, null);

            var outputs = Host.Solve(new Generate_Syntax(), story);
            // Only the block of the pair connected to the first unit appears in the proxy table.
            Assert.Equal(new[] { "Apart|60000x30000" }, outputs[0].Select(g => g.ToString()));
            Assert.Equal(new[] { (0, 0, 2, 1), (2, 0, 2, 1) }, outputs[1].Select(g => F(((SyntaxCell)g.ScriptVariable()).Border)));
            // Only one connection line is expected, from the one adjacent pair kept.
            Assert.Single(Host.Solve(new Connection_Lines(), units, new GH_Building(new Building(new List<Story> { story.Value })))[0]);
        }

        [Fact]
        public async Task Reconstruct_By_Syntax_places_one_holder_per_cell_and_takes_given_sizes()
        {
            var syntax = Host.Solve(new Generate_Syntax(), await Story())[2].Single();
            var tree = Tree(syntax);
            // Expected frames are the cells' borders shifted so the first cell's corner sits at
            // zero.
            var origin = tree[0].Border.Location;
            var expected = tree.Select(c => F(c.Border)).Select(f => (f.Item1 - origin.X, f.Item2 - origin.Y, f.Item3, f.Item4)).ToList();

            Assert.Equal(expected, Holders(Host.Solve(new Reconstruct_By_Syntax(), syntax)[0]));

            // One frame per proxy-table entry: twice each proxy's size gives the same layout at twice the scale.
            var doubled = tree.ProxyTable.Select(p => new Frame(2 * p.X, 2 * p.Y)).ToList();
            Assert.Equal(expected.Select(f => (2 * f.Item1, 2 * f.Item2, 2 * f.Item3, 2 * f.Item4)),
                Holders(Host.Solve(new Reconstruct_By_Syntax(), syntax, doubled)[0]));

            // Another count of frames is ignored: the proxies keep their own sizes.
            Assert.Equal(expected, Holders(Host.Solve(new Reconstruct_By_Syntax(), syntax, doubled.Take(1))[0]));

            // Without a syntax it does not solve.
            var none = new Reconstruct_By_Syntax();
            Assert.Empty(Host.Solve(none)[0]);
            // A missing syntax is not reported as an error.
            Assert.Empty(none.RuntimeMessages(GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public async Task Syntax_goes_through_Param_Span_and_Param_Story_rebuilds_the_story_from_it()
        {
            var story = await Story();
            var first = Host.Solve(new Generate_Syntax(), story);

            var span = new Param_Span();
            // The syntax goo is added at path {0}, index 0.
            span.AddVolatileData(new GH_Path(0), 0, first[2].Single());
            // The parameter keeps the value as a GH_Syntax.
            var syntax = Assert.IsType<GH_Syntax>(span.VolatileData.AllData(true).Single());

            // Generate_Syntax's Param_Story takes the GH_Syntax: Story(SyntaxTree) with the prototypes found by name.
            var generate = new Generate_Syntax();
            var again = Host.Solve(generate, syntax);
            // The story is read back from the input parameter, which built it from the syntax.
            var rebuilt = ((GH_Story)generate.Params.Input[0].VolatileData.AllData(true).Single()).Value;
            Assert.Equal(story.Value.Select(u => u.Proxy), rebuilt.Select(u => u.Proxy));
            Assert.Equal(first[0].Select(g => g.ToString()), again[0].Select(g => g.ToString()));
            // Codes and borders must come out the same when the syntax is generated again from the
            // rebuilt story.
            Assert.Equal(Tree(first[2].Single()).Select(c => (c.Code, F(c.Border))), Tree(again[2].Single()).Select(c => (c.Code, F(c.Border))));
        }

        [Fact]
        public async Task GH_Syntax_Write_then_Read_gives_the_same_syntax_and_refuses_a_malformed_proxy()
        {
            var tree = Tree(Host.Solve(new Generate_Syntax(), await Story())[2].Single());
            var chunk = new GH_LooseChunk("syntax");
            // Write must report success before the chunk is read back.
            Assert.True(new GH_Syntax(tree).Write(chunk));

            var read = new GH_Syntax();
            Assert.True(read.Read(chunk));
            Assert.Equal(tree.Select(c => (c.Code, F(c.Border))), read.Value.Select(c => (c.Code, F(c.Border))));
            Assert.Equal(tree.ProxyTable.Select(p => (p.Name, p.X, p.Y)), read.Value.ProxyTable.Select(p => (p.Name, p.X, p.Y)));

            // One text lacks the "|" separator, and the other has a hyphen in the name. Each must
            // throw with the text in the message.
            foreach (var text in new[] { "SyntaxA 60000x30000", "Syntax-A|60000x30000" })
            {
                // Overwriting the proxies entry leaves the rest of the written chunk in place.
                chunk.SetString("proxies", text);
                var error = Assert.ThrowsAny<Exception>(() => new GH_Syntax().Read(chunk));
                Assert.Equal("SyntaxProxy can not be parsed from: " + text, error.Message);
            }
        }
    }
}
