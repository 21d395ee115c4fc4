/*
 * A Grasshopper parameter holding GH_CP values, created under the name "DBM" and identified by a
 * fixed component GUID.
 */
using Grasshopper.Kernel;
using System;

namespace Alpha_Build.Params
{
    public class Param_CP : AlphaParam<GH_CP>
    {
        public Param_CP()
            : base("DBM")
        {
        }

        #region Exposure

        public override Guid ComponentGuid => new Guid("{2C003A40-9456-467E-B461-F916790D0224}");

        #endregion
    }
}
