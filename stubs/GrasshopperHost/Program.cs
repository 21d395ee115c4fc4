// The program's start: a short example that does the host's part. It brings up the Rhino stand-in (Eto
// platform, an active document), loads Alpha_Build.dll as Grasshopper does, lists its document objects,
// then opens the editor window and its canvas and runs the window until it is closed.
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Rhino;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace GrasshopperHost
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            RhinoDoc.Create();
            var path = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Alpha_Build.dll");
            var types = Assembly.LoadFrom(path).GetExportedTypes()
                .Where(t => !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToList();

            foreach (var t in types.Where(typeof(GH_AssemblyInfo).IsAssignableFrom))
            {
                var info = (GH_AssemblyInfo)Activator.CreateInstance(t);
                Console.WriteLine($"Plug-in {info.Name} {info.Version} ({info.Id}) by {info.AuthorName}");
            }
            foreach (var t in types.Where(typeof(GH_AssemblyPriority).IsAssignableFrom))
                Console.WriteLine($"{t.Name}.PriorityLoad: {((GH_AssemblyPriority)Activator.CreateInstance(t)).PriorityLoad()}");

            var seen = new Dictionary<Guid, string>();
            foreach (var t in types.Where(typeof(IGH_DocumentObject).IsAssignableFrom).OrderBy(t => t.FullName))
            {
                var o = (IGH_DocumentObject)Activator.CreateInstance(t);
                Console.WriteLine($"{o.Category}/{o.SubCategory}\t{t.Name}\t{o.ComponentGuid}");
                if (seen.TryGetValue(o.ComponentGuid, out var other))
                    Console.WriteLine($"!!! {t.Name} has the ComponentGuid of {other}");
                else seen[o.ComponentGuid] = t.Name;
            }

            Application.EnableVisualStyles();
            Application.Run(new GH_DocumentEditor());
        }
    }
}
