using System;
using System.Linq;
using Alpha_Build.Params;
using Grasshopper.Kernel;
using Newtonsoft.Json;

namespace Alpha_Build.Components.Misc
{
	/// <summary>
	/// Fetches a collection from the local service and lists the name of each returned record.
	/// </summary>
	public class Moloko:Http_Component
	{
		private string URL;
	
	public Moloko():
	base("Mol case vor")
	{
	}
		
		protected override void RegisterInputParams(GH_InputParamManager pManager)
			{
			pManager.AddTextParameter("bank","", "", GH_ParamAccess.item);
			pManager[0].Optional = true;
			}
		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
			{
			pManager.Register_StringParam("res", "", "", GH_ParamAccess.list);
			pManager.Register_StringParam("url", "", "", GH_ParamAccess.item);
			pManager.Register_StringParam("err", "", "", GH_ParamAccess.item);
			}//------------------------------------------------------------------------------
		
		public override Guid ComponentGuid => new Guid("BB6489B3-EE30-4DF0-9976-DEC92C2DF325");
		protected override void SolveGetData(IGH_DataAccess DA)
			{
			//------------------------------------------------------------------------------
			string DBName = "users";
			// Input is optional, so "users" is used when nothing is connected.
			DA.GetData(0, ref DBName);
			URL = "http://localhost:3000/rough/" + DBName ;
			GET(URL, 5000, null);
			}
		protected override void SetData(IGH_DataAccess DA)
			{
			// Expects Resp to be a JSON array of user records; each name goes to the first output.
			// A failed call (Resp empty) or an answer that is no such array gives no names, and err tells why.
			User[] users = null;
			try { users = JsonConvert.DeserializeObject<User[]>(Resp); }
			catch (JsonException e) { ERR = e.Message; }
			DA.SetDataList(0,users?.Select(i => i.name).ToArray());
			DA.SetData(1,URL);
			DA.SetData(2,ERR);            //------------------------------------------------------------------------------
			
			}
	}
}
