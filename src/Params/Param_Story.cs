using Grasshopper.Kernel;
using System;

namespace Alpha_Build.Params
{
    /// <summary>
    /// Parameter that carries GH_Story values.
    /// </summary>
    public class Param_Story : AlphaSynathParam<GH_Story>
    {
        public Param_Story() : base() { }
        public override Guid ComponentGuid => new Guid("{A4A250B1-14C2-4CB7-AF59-953803C76DFD}");
    }
}
