/*
 * A Grasshopper parameter that holds block instances and lets the user pick Rhino instance
 * references, one or many. A pick that fails to produce an object ends as a cancel instead of an
 * error.
 */
using Alpha_Build.Kernel;
using Alpha_Build.Kernel.Arrangement;

using Grasshopper.Kernel;

using Rhino.DocObjects;
using Rhino.Input;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Alpha_Build.Params
{
    public class Param_Block : AlphaGeoParam<GH_Block_Instance>
    {

        public Param_Block() : base("Instance Reference ;Enable to cast into:\nBlock-Definition, Transform, Plane and Point  ")
        {
        }

        public override Guid ComponentGuid => new Guid("{E97275B7-AFB1-4305-9587-A00502A8D5E8}");
        protected override GH_GetterResult Prompt_Singular(ref GH_Block_Instance value)
        {
            // The pick result is not checked. With nothing picked, r is null, r.Object() throws,
            // and the catch returns cancel.
            RhinoGet.GetOneObject("Select a Rhino instance object", true, ObjectType.InstanceReference, out ObjRef r);
            try
            {
                value = new GH_Block_Instance(r.Object() as InstanceObject);
                return GH_GetterResult.success;
            }
            catch (Exception)
            { return GH_GetterResult.cancel; }

        }

        protected override GH_GetterResult Prompt_Plural(ref List<GH_Block_Instance> values)
        {
            try
            {
                // Passing false means an empty selection is not accepted. If res comes back null,
                // Select throws and the method falls through to cancel.
                RhinoGet.GetMultipleObjects("Select some RhinoBlock objects", false, ObjectType.InstanceReference, out var res);
                values = res.Select(i => new GH_Block_Instance(i.Object() as InstanceObject)).ToList();
                return GH_GetterResult.success;
            }
            catch (Exception) { }
            return GH_GetterResult.cancel;
        }

    }
}
