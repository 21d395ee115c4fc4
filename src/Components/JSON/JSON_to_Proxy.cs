/*
 * Turns one JSON text into a definition. The text is wrapped in a one-item list and handed, with
 * AlphaManager.LM, to AlphaManager.InjectPrototpe, and the first item of the result goes to the
 * single output. A SingleServer is created before each solution and kept in a field.
 */
using Alpha_Build.Params;
using Grasshopper.Kernel;
using Alpha_Build.Kernel;

namespace Alpha_Build.Components.JSON
{
	public class JSON_to_Proxy:Alpha_Component
	{
		SingleServer server;

		public JSON_to_Proxy() : base("ProxyToJSON")
		{
		}

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddTextParameter("JSON", "", "", GH_ParamAccess.item);
		}
		
		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.Register_GenericParam("Def", "Def", "Def", GH_ParamAccess.item);
		}

		protected override void BeforeSolveInstance()
		{
			base.BeforeSolveInstance();
			server = SingleServer.Create();
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			string    js = ""   ;
			DA.  GetData(0, ref js)  ;
			var def = AlphaManager.InjectPrototpe(new System.Collections.Generic.List<string> { js }, AlphaManager.LM)[0] ;
			DA.SetData(0, def);
		}

		public override System.Guid ComponentGuid => new System.Guid("{38CB7FA0-7CAB-4A3C-9D19-676EA654E2B9}");
	}
}
