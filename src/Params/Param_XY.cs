using Grasshopper.Kernel;
using System;

namespace Alpha_Build.Params
{
    /// <summary>
    /// Parameter that carries GH_XY grid points.
    /// </summary>
    public class Param_XY : AlphaParam<GH_XY>
    {
        public Param_XY() : base() { }
        public override Guid ComponentGuid => new Guid("{30409422-279D-40C5-B796-307C83E6E506}");
    }
}
