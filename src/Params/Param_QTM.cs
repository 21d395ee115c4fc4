/*
 * Registers a Grasshopper parameter for GH_QTM values under a fixed GUID.
 */
using Grasshopper.Kernel;

using System;



namespace Alpha_Build.Params
{
    public class Param_QTM : AlphaParam<GH_QTM>
    {
        public Param_QTM() : base() { }
        public override Guid ComponentGuid => new Guid("{09BD8052-0BE6-4577-80D0-FBDE4E064985}");
    }
}
