/*
 * Takes one unit item and splits it into five outputs: its anchor, its transform, its bound frame,
 * its corner points as a list and its fuse value.
 */
using System;
using Alpha_Build.Params;
using Grasshopper.Kernel;

namespace Alpha_Build.Components.Decompose
{
	public class Decompose__Unit:Alpha_Component
	{
		public Decompose__Unit() : base("MOK")
		{
		}

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddParameter(new Param_Unit());
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.RegisterParam(new Param_XY())  ;
			pManager.Register_TransformParam("XForm", "", "", GH_ParamAccess.item);
			pManager	.RegisterParam(new Param_Frame(){
			         NickName = "Bound", Name = "Bound", 
			});
			pManager.Register_PointParam("", "Point", "", GH_ParamAccess.list)  ;
			pManager.Register_GenericParam("AdjacencyFuse", "", "", GH_ParamAccess.item)  ;
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			GH_Unit U = null ;
			DA.GetData(0, ref U);
			// Each SetData writes to its own output index, so the order of these calls does not
			// change the result; index 0, the anchor, is simply set last.
			DA.SetData(1, U.Value.GetTransform());
			DA.SetData(2, U.Value.Bound) ;
			DA.SetDataList(3, U.Value.Corners.ToPoints());
			DA.SetData(4, U.Value.Fuse);
			DA.SetData(0, U.Value.Anchor) ;
		}

		public override Guid ComponentGuid => new Guid("6E4B13D1-587E-46B2-8258-88BB460E8401");
		
	}
}
