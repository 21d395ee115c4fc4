// Stand-in for Grasshopper (the host that loads the plug-in): plug-in loading types and the host's Instances.
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace Grasshopper.Kernel
{
    public enum GH_LoadingInstruction { Proceed, Abort }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => GetType().Assembly.GetName().Name;
        public virtual Bitmap Icon => null;
        public virtual string Description => "";
        public virtual Guid Id => Guid.Empty;
        public virtual string AuthorName => "";
        public virtual string AuthorContact => "";
        public virtual string Version => GetType().Assembly.GetName().Version?.ToString();
        public virtual string AssemblyVersion => Version;
    }

    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }

    public class GH_ComponentServer
    {
        readonly Dictionary<string, Bitmap> m_categoryIcons = new Dictionary<string, Bitmap>();

        public void AddCategoryIcon(string category, Bitmap icon) => m_categoryIcons[category] = icon;

        public Bitmap GetCategoryIcon(string category) => m_categoryIcons.TryGetValue(category, out var icon) ? icon : null;
    }
}

namespace Grasshopper
{
    public static class Instances
    {
        public delegate void CanvasCreatedEventHandler(GH_Canvas canvas);

        /// <summary>
        /// This server only stores category icons, whereas Grasshopper's also loads and registers
        /// component libraries.
        /// </summary>
        public static GH_ComponentServer ComponentServer { get; } = new GH_ComponentServer();
        /// <summary>Set by a new GH_DocumentEditor.</summary>
        public static GH_DocumentEditor DocumentEditor { get; set; }
        /// <summary>Set by a new GH_DocumentEditor, when it creates its canvas.</summary>
        public static GH_Canvas ActiveCanvas { get; set; }

        public static event CanvasCreatedEventHandler CanvasCreated;

        internal static void OnCanvasCreated(GH_Canvas canvas) => CanvasCreated?.Invoke(canvas);
    }
}
