/*
 * A Grasshopper component that rebuilds a syntax tree with fresh proxies and outputs each cell's
 * border. Proxy sizes come from the optional frames when there is exactly one frame per table
 * entry; otherwise each proxy keeps its original size. Each cell keeps its orientation and datum
 * but is attached to the new proxy at the same table position. The layout is then reconstructed
 * from the origin before the borders are read.
 */
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Kernel.Syntax;
using Alpha_Build.Params;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alpha_Build.Components.Genesis
{
    public class Reconstruct_By_Syntax : Alpha_Component
    {

        #region Constructor
        public Reconstruct_By_Syntax()
            : base("Reconstruct By Syntax")
        {
        }

        #endregion

        #region GH Setup
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Syntax", "", "");
            pManager.RegisterParam(new Param_Frame(), "Proxy Frames", "", "", GH_ParamAccess.list);
            // Marked optional so the component still solves when no frames are supplied.
            pManager[1].Optional = true;

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.RegisterParam(new Param_Frame(), "Holders", "", "", GH_ParamAccess.list);
        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            SyntaxTree o = null;
            // Without a syntax input the component stops and leaves the output empty.
            if (!DA.GetData(0, ref o)) return;
            var frames = new List<Frame>();
            // Given frames are used only when there is exactly one per proxy table entry;
            // otherwise the proxies keep their own sizes.
            var given = DA.GetDataList(1, frames) && frames.Count == o.ProxyTable.Count;
            // Names and table order are always kept; only the X and Y sizes can be taken from
            // frames[i].
            var proxies = o.ProxyTable.Select((p, i) => given ? new SyntaxProxy(frames[i].X, frames[i].Y, p.Name) : new SyntaxProxy(p.X, p.Y, p.Name)).ToList();
            // Cells are looked up by c.Proxy.Index, so that index must be the proxy's position in
            // ProxyTable for each cell to reach its new proxy.
            var result = new SyntaxTree(proxies, o.Select(c => new SyntaxCell(proxies[c.Proxy.Index], c.Orientation, c.Datum)));
            // Placement has to run before the borders are read, since Border is taken from the
            // reconstructed cells.
            result.Reconstruct(new XY(0, 0));
            DA.SetDataList(0, result.Select(c => c.Border));

        }
        #endregion

        Rectangle3d ToRectangle(Frame arg) => new Rectangle3d(arg.Location.ToPlane(), arg.X.Demodularize(), arg.Y.Demodularize());
        #region Menu
        public override Guid ComponentGuid
            => new Guid("4338F4E4-5BF5-487C-A832-16849D65572D");
        #endregion
    }


}
