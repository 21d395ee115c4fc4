/*
 * A Grasshopper component that takes one story, converts it once with ToSyntax, and publishes that
 * result three ways. It outputs the proxy table, the result enumerated as a list of syntax cells,
 * and the whole syntax object as a single item.
 */
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Params;
using Grasshopper.Kernel;
using System;

namespace Alpha_Build.Components.Genesis
{
    public class Generate_Syntax : Alpha_Component
    {

        #region Constructor
        public Generate_Syntax()
            : base("Generate_Syntax")
        {
        }

        #endregion

        #region GH Setup
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_Story());

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_StringParam("Proxy Table", "", "", GH_ParamAccess.list);
            pManager.Register_GenericParam("Syntax Cells", "","",GH_ParamAccess.list);
            pManager.Register_GenericParam("Syntax", "", "", GH_ParamAccess.item);
        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Story story = null;
            DA.GetData(0, ref story);
            // Without a story the component returns early and leaves all outputs empty.
            if(story == null) return;
            // A single conversion feeds all three outputs, so the table, the cells and the item
            // always describe the same syntax.
            var o = story.ToSyntax();
            DA.SetDataList(0, o.ProxyTable);
            DA.SetDataList(1, o);
            DA.SetData(2,o);
        }

        #endregion

        #region Menu
        /// <summary>
        /// Grasshopper identifies the component in saved files by this GUID.
        /// </summary>
        public override Guid ComponentGuid
            => new Guid("19FABF54-81E2-4D56-9F2F-4FF297189274");
        #endregion
    }


}
