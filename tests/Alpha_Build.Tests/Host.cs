// Test helpers: the hosts' part, done as the program's start (stubs/GrasshopperHost) does it.
using Alpha_Build.Kernel;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alpha_Build.Tests
{
    public static class Host
    {
        /// <summary>
        /// A Rhino document, AlphaManager.Init and a sync with the data service, as PriorityLoad
        /// runs them; the service's board sets the scope (300).
        /// </summary>
        public static async Task<RhinoDoc> Load()
        {
            var doc = RhinoDoc.ActiveDoc ?? RhinoDoc.Create();
            AlphaManager.Init();
            await AlphaManager.syncData();
            return doc;
        }

        /// <summary>A new active document; SingleServer follows it and AlphaManager resets.</summary>
        public static async Task<RhinoDoc> NewDoc()
        {
            await Load();
            return RhinoDoc.Create();
        }

        /// <summary>Defines the block "AlphaBuild name" holding a width x depth rectangle at the origin.</summary>
        public static InstanceDefinition Block(RhinoDoc doc, string name, double width, double depth)
        {
            var curve = new Rectangle3d(Plane.WorldXY, width, depth).ToNurbsCurve();
            var index = doc.InstanceDefinitions.Add(AlphaManager.Prefix + name, "", Point3d.Origin,
                new GeometryBase[] { curve }, new[] { new ObjectAttributes() });
            return doc.InstanceDefinitions[index];
        }

        public static InstanceObject Place(RhinoDoc doc, InstanceDefinition def, Transform xform)
            => (InstanceObject)doc.Objects.Find(doc.Objects.AddInstanceObject(def.Index, xform, new ObjectAttributes()));

        /// <summary>
        /// Feeds each input (a list feeds its items), solves the component through the
        /// Grasshopper stand-in and returns each output's data.
        /// </summary>
        public static List<IGH_Goo>[] Solve(GH_Component component, params object[] inputs)
        {
            for (int i = 0; i < inputs.Length; i++)
            {
                if (inputs[i] == null) continue;
                var items = inputs[i] is IEnumerable e && !(inputs[i] is string) ? e.Cast<object>() : new[] { inputs[i] };
                int k = 0;
                foreach (var item in items)
                    component.Params.Input[i].AddVolatileData(new GH_Path(0), k++, item);
            }
            component.ExpireSolution(true);
            return Outputs(component);
        }

        public static List<IGH_Goo>[] Outputs(GH_Component component)
            => component.Params.Output.Select(p => p.VolatileData.AllData(true).ToList()).ToArray();

        public static async Task Until(Func<bool> done, int ms = 5000)
        {
            for (int t = 0; t < ms && !done(); t += 50)
                await Task.Delay(50);
        }
    }
}
