using Alpha_Build.Components.Decompose;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Params;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Alpha_Build.Tests
{
    public class UnitTests
    {
        [Fact]
        public async Task Decompose_gives_the_anchor_and_the_corners_of_a_turned_block()
        {
            var doc = await Host.NewDoc();
            var def = Host.Block(doc, "Decompose", 600, 300);
            var turn = Transform.Translation(1500, 600, 0) * Transform.Rotation(Math.PI / 2, Point3d.Origin);
            var unit = new GH_Unit(Host.Place(doc, def, turn));

            var outputs = Host.Solve(new Decompose__Unit(), unit);

            var anchor = ((GH_XY)outputs[0].Single()).Value;
            Assert.Equal((5, 2), (anchor.X, anchor.Y));
            var corners = outputs[3].Cast<GH_Point>().Select(p => (p.Value.X, p.Value.Y)).OrderBy(p => p).ToList();
            Assert.Equal(new[] { (1200.0, 600.0), (1200.0, 1200.0), (1500.0, 600.0), (1500.0, 1200.0) }, corners);
        }
    }
}
