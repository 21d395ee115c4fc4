/*
 * Encodes one prototype and outputs it as a list of JSON strings, one per encoded definition.
 */
using System.Linq;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Params;
using Grasshopper.Kernel;
using Rhino.FileIO;
using Rhino.Geometry;

namespace Alpha_Build.Components.JSON
{
	public class Proxy_To_JSON:Alpha_Component
	{
		static SerializationOptions SP = new SerializationOptions{WriteUserData = true};

		public Proxy_To_JSON() : base("ProxyToJSON")
		{
		}

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddParameter(new Param_Prototype());
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.Register_StringParam("JSON", "", "", GH_ParamAccess.list) ;
		}

		public override System.Guid ComponentGuid => new System.Guid("87EA8F2E-8FFE-4B5A-B958-83E239FB129F") ;

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			GH_Prototype proxy = null ;
			DA.GetData(0, ref proxy);
			var root = proxy.Value.Encode();
			// Items follow the order of root.STACK, and the root's own text is always the last
			// item, so a consumer can take the final string as the top definition.
			DA.SetDataList(0, root.STACK.Append(root).Select(i => i.ToString()));
		}
	}

}
