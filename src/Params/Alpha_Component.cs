using Grasshopper.Kernel;
using System.Linq;

namespace Alpha_Build.Params
{
    /// <summary>
    /// Base for the plug-in's components: named by the given name, listed under the last part of
    /// the component's namespace (Genesis, JSON, Tool, Misc, Decompose).
    /// </summary>
    public abstract class Alpha_Component : GH_Component
    {
        protected Alpha_Component(string name) : base(name, name, "", AlphaBuild_Startup.rootName, "")
        {
            SubCategory = GetType().Namespace.Split('.').Last();
        }
    }
}
