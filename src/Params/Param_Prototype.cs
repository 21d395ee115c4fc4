/*
 * A Grasshopper parameter for unit prototypes. It reads the block definitions behind Rhino
 * instance references the user picks. Picking several instances of the same block gives one
 * prototype.
 */
using Alpha_Build.Kernel.Arrangement;
using Grasshopper.Kernel;
using Rhino.DocObjects;
using Rhino.Input;
using Rhino.Input.Custom;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Alpha_Build.Params
{
    public class Param_Prototype : AlphaParam<GH_Prototype>
    {

        public Param_Prototype() : base("Unit Prototype")
        {
        }

        public override Guid ComponentGuid => new Guid("{17A7A546-95BF-4658-B778-1BE07E816E45}");

        protected override GH_GetterResult Prompt_Singular(ref GH_Prototype value)
        {
            RhinoGet.GetOneObject("Select a RhinoBlock object", true, ObjectType.InstanceReference, out ObjRef r);
            // The null-conditional turns an empty pick into a cancel without an exception.
            var object_instance = r?.Object() as InstanceObject;
            if (object_instance == null) return GH_GetterResult.cancel;
            
            value = new GH_Prototype(object_instance.InstanceDefinition);
            return GH_GetterResult.success;

            
        }

        protected override GH_GetterResult Prompt_Plural(ref List<GH_Prototype> values)
        {
            RhinoGet.GetMultipleObjects("Select some RhinoBlock objects", true, ObjectType.InstanceReference, out var results);
            if (results == null) return GH_GetterResult.cancel;
            // GroupBy on the definition removes repeats, so five instances of one block give a
            // single prototype.
            var definitions = results.Select(i => i.Object())
                .Cast<InstanceObject>().ToList()
                .Select(i => i.InstanceDefinition)
                .GroupBy(i => i).Select(i=> i.Key).ToList();

           values = definitions.Select(i => new GH_Prototype(i)).ToList();
            return GH_GetterResult.success;
        }

    }

}
