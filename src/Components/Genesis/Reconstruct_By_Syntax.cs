using Alpha_Build.AlphaBuild.Adaptor;
using Alpha_Build.AlphaBuild.Debugger;
using Alpha_Build.AlphaBuild.Primitive.Frames;
using Alpha_Build.AlphaBuild.Syntax;
using Alpha_Build.Params;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Alpha_Build.Components.Genesis
{
    /// <summary>
    /// Rebuilds holder frames from a syntax tree, optionally with replacement proxy frames.
    /// </summary>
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
            pManager.RegisterParam(new Param_Frame(), "Proxy Frames");
            pManager[1].Optional = true;

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.RegisterParam(new Param_Frame(), "Holders", "", "", GH_ParamAccess.list);
        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            SyntaxTree o = null;
            // With nothing connected o stays null and the next statement throws.
            DA.GetData(0, ref o);
            var frames = new List<NamedXy>();
            // Given frames are used only when there is exactly one per proxy table entry;
            // otherwise Reconstruct gets null.
            var result = DA.GetDataList(1, frames) && frames.Count == o.ProxyTable.Count
                ? o.Reconstruct(frames.ToArray())
                : o.Reconstruct(null);
            DA.SetDataList(0, result);

        }
        #endregion

        Rectangle3d MR(Frame arg) => new Rectangle3d(arg.Location.ToPlane(), arg.X.Demodularize(), arg.Y.Demodularize());
        #region Menu
        public override Guid ComponentGuid
            => new Guid("4338F4E4-5BF5-487C-A832-16849D65572D");
        #endregion
    }


}
