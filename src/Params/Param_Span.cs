/*
 * A Grasshopper parameter carrying GH_Syntax values, created with an empty name and identified by
 * a fixed component GUID.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;

namespace Alpha_Build.Params
{
    public class Param_Span : AlphaParam<GH_Syntax>
    {
        public Param_Span()
            : base("")
        {
        }

        #region Exposure

        public override Guid ComponentGuid => new Guid("{FE655F99-AC59-4F68-9738-B2645CAF3957}");

        #endregion
    }

}
