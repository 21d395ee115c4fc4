/*
 * Registers a Grasshopper parameter for GH_Building values under a fixed component GUID.
 */
using Alpha_Build.Kernel.Syntax;

using Grasshopper.Kernel;


using System;

namespace Alpha_Build.Params
{
    public class Param_Building : AlphaSynathParam<GH_Building>
    {
        public Param_Building() : base()
        {
        }
        public override Guid ComponentGuid => new Guid("{5F4E7EBE-D6F9-4808-BB2D-F18F1A0BF98C}");
    }
}
