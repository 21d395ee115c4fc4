/*
 * Sends a user record to a local HTTP service and shows the reply. The Name, type and Machine
 * texts become a User, which is POSTed only while the Post input is true. SetData then writes the
 * base class's Resp string to the single output.
 */
using System;
using Alpha_Build.Params;
using Grasshopper.Kernel;
using Rhino.Geometry;
////////////////////////////////////////////////////////

namespace Alpha_Build.Components.Misc
{
	public class Emerald:Http_Component
	{
		
		public Emerald():base("Emerald is beautiful")
		{
		}
		protected override void RegisterInputParams(GH_InputParamManager pManager)
			{
			pManager.AddTextParameter("Name",   "", "", GH_ParamAccess.item);
			pManager.AddTextParameter("type",   "", "", GH_ParamAccess.item);
			pManager.AddTextParameter("Machine","", "", GH_ParamAccess.item);
			pManager.AddBooleanParameter("Post","","", GH_ParamAccess.item);
			}
		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
			{
			pManager.AddTextParameter("rp", "", "", GH_ParamAccess.item);
			}
		
		protected override void SolveGetData(IGH_DataAccess DA)
			{
			bool Post = false;
			DA.GetData(3, ref Post);
			// Returning here skips reading the other inputs, so no request is made while Post is
			// false.
			if(!Post) return;
			string userName = "";
			string type    = "";
			string machine = "";
			
			DA.GetData(0, ref userName);
			DA.GetData(1, ref type);
			DA.GetData(2, ref machine);
			User user = new User() {machine = machine,  name = userName, type = type} ;
			POST("http://localhost:3000/inject/users", user, 1000, null);
			}
		protected override void SetData(IGH_DataAccess DA)
			{
			// Resp is held by the base class and is not set in this file.
			DA.SetData(0,Resp);
			}
	public override Guid ComponentGuid => new Guid("E5E8D766-DFDC-4980-9442-B81F6B14F323");
	}
///////////////////////////////////////////////////////
}
