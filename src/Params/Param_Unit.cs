using Grasshopper.Kernel;
using System;

namespace Alpha_Build.Params
{
    /// <summary>
    /// Parameter that carries GH_Unit cells.
    /// </summary>
    public class Param_Unit : AlphaGeoParam<GH_Unit>
    {
        public Param_Unit() : base() { }
        public override Guid ComponentGuid => new Guid("{DD28EBFC-3788-49E0-A733-18BF1F847204}");
    }
}
