/*
 * Hooks the Alpha-Build plug-in into the Grasshopper editor as Grasshopper loads it. It registers
 * a category icon, then adds a top-level menu and a row of toolbar buttons, each calling an action
 * on Kernel.AlphaManager. If no canvas exists yet, that UI setup waits for the first CanvasCreated
 * event. Checkable menu items keep their selected names in the shared static ANAME set. The file
 * also carries the assembly's metadata for Grasshopper and helpers that convert bitmaps to and
 * from Base64 text.
 */
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

using Rhino;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Alpha_Build
{
    /// <summary>
    /// Grasshopper calls PriorityLoad on this type while it loads the plug-in's assembly, before
    /// the components.
    /// </summary>
    public class AlphaBuild_Startup : GH_AssemblyPriority
    {

        /// <summary>
        /// Used both as the component category that gets the icon and as the visible text of the
        /// top-level menu.
        /// </summary>
        public const string rootName = "Alpha-Build";
        /// <summary>
        /// Holds the texts of the toggle menu items that are currently checked. Being a set, it
        /// keeps no duplicates and stays sorted.
        /// </summary>
        public static readonly SortedSet<string> ANAME = new SortedSet<string>();

        private static readonly Regex Num = new Regex("\\d+");

        public override GH_LoadingInstruction PriorityLoad()
        {
            Instances.ComponentServer.AddCategoryIcon(rootName, Alpha_Build.Properties.Resources.ALPHABUILD_F16w);

            // An existing canvas means the editor is already open, so the UI is added now. The
            // search for items named "alpha-build" stops a second set of menu and buttons when
            // PriorityLoad runs again.
            if (Instances.ActiveCanvas != null)
            {
                // The cast depends on the editor's first control having the toolbar as its second
                // child.
                ToolStrip toolstrip = (ToolStrip)Instances.DocumentEditor.Controls[0].Controls[1];
                if (toolstrip.Items.Find("alpha-build", false).Length == 0)
                {
                    AddMenu();
                    AddButton();
                }
            }
            else
            {
                // Without a canvas the editor's controls cannot be used yet, so setup is deferred
                // to the event handler.
                Instances.CanvasCreated += InitiateAlpha;
            }
            // The manager is initialised and synced on both branches, whether or not the UI has
            // been added yet.
            Kernel.AlphaManager.Init();
            Kernel.AlphaManager.syncData();
            return GH_LoadingInstruction.Proceed;
        }

        private void InitiateAlpha(GH_Canvas canvas)
        {
            // The handler unsubscribes before doing anything else, so later canvases do not add
            // the menu and buttons again.
            Instances.CanvasCreated -= InitiateAlpha;
            AddMenu();
            AddButton();
        }

        private void AddMenu()
        {
            MenuStrip menuStrip = Instances.DocumentEditor.MainMenuStrip;
            menuStrip.SuspendLayout();
            ToolStripItemCollection items = menuStrip.Items;
            // The lookup matches the item's Name, not its text. Returning early when it is found
            // stops a duplicate menu.
            System.Windows.Forms.ToolStripItem[] mnu = items.Find("mnuAlpha-Build", false);
            if (mnu.Any())
            {
                menuStrip.ResumeLayout(false);
                return;
            }

            ToolStripMenuItem alpha_menu = (ToolStripMenuItem)((!mnu.Any()) ? new ToolStripMenuItem(rootName)
            {
                Name = "mnuAlpha-Build"
            } : mnu.Single());
            // The menu is inserted and filled while layout is suspended. PerformLayout then
            // applies the changes in one pass.
            items.Add(alpha_menu);
            PopulateSub(alpha_menu);
            menuStrip.ResumeLayout(false);
            menuStrip.PerformLayout();
        }

        private static void AddButton()
        {
            ToolStrip toolstrip = (ToolStrip)Instances.DocumentEditor.Controls[0].Controls[1];
            // Each entry pairs the button's text, shown as a tooltip because the buttons show only
            // images, with its icon and the action it runs.
            List<BTN> buttons = new List<BTN>
            {
                new BTN("Sync/Reset", Alpha_Build.Properties.Resources.sync24w, Kernel.AlphaManager.SYNC),
                new BTN("Register", Alpha_Build.Properties.Resources.usersSet24w, Kernel.AlphaManager.CreateUser),
                new BTN("Sync Layers", Alpha_Build.Properties.Resources.syncLayer24w, Kernel.AlphaManager.MatchLayers),
                new BTN("Push Units", Alpha_Build.Properties.Resources.push_unit24w, Kernel.AlphaManager.PrepareToPushUnit),
                new BTN("Pull Units", Alpha_Build.Properties.Resources.pull_unit24w, () => { Kernel.AlphaManager.ShowDialog<Forms.GetUnitForm>(); }),
                new BTN("Delete Unit", Alpha_Build.Properties.Resources.a124w, Kernel.AlphaManager.PushUnit),
                new BTN("Refresh", Alpha_Build.Properties.Resources.ALPHA_224w, Kernel.AlphaManager.Reset),
            };

            foreach (var s in buttons)
            {
                // Every button gets the name "alpha-build", which is what PriorityLoad searches
                // for. Each lambda captures that iteration's own s, so a button runs only its own
                // action.
                toolstrip.Items.Add(new ToolStripButton(s.name, s.Icon, (object o, EventArgs e) => { s.Act.Invoke(); }, "alpha-build")
                {
                    DisplayStyle = ToolStripItemDisplayStyle.Image
                });
            }

        }



        private class BTN
        {
            public string name;
            public Bitmap Icon;
            public Action Act;
            public BTN(string name, Bitmap icon, Action act)
            {
                this.name = name;
                Icon = icon;
                Act = act;
            }
        }
        /// <summary>
        /// Echoes the clicked item's text to the Rhino command line, then picks an action by that
        /// text. Texts other than "Refresh" and "Register" only produce the echo.
        /// </summary>
        private static void OnToolbarClick(object sender, EventArgs e)
        {
            ToolStripItem tsi = sender as ToolStripItem;
            RhinoApp.WriteLine(tsi.Text);
            switch (tsi.Text)
            {
                case "Refresh":
                    Kernel.AlphaManager.Reset();
                    break;
                case "Register":
                    Kernel.AlphaManager.CreateUser();
                    break;
            }
        }

        /// <summary>
        /// Flips the check mark by hand, because CheckOnClick is not set. ANAME is kept in step
        /// using the item's ToString, which for a ToolStripItem returns its text. Example: a click
        /// on an unchecked "Alpha" checks it and adds "Alpha" to the set.
        /// </summary>
        private static void OnToggleClick(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            if (tsmi.Checked)
            {
                tsmi.Checked = false;
                ANAME.Remove(sender.ToString());
                return;
            }
            tsmi.Checked = true;
            ANAME.Add(sender.ToString());
        }

        private static void OnMenuClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The overloads differ by their third argument: a bool builds a checkable toggle, an
        /// Action builds a command item, and no argument returns a plain item that can hold a
        /// submenu.
        /// </summary>
        private static void AddMenuItem(ToolStripMenuItem menu, string name, bool selected)
        {
            ToolStripMenuItem tsmi = new ToolStripMenuItem(name, null, OnToggleClick)
            {
                Checked = selected
            };

            menu.DropDownItems.Add(tsmi);
        }


        private static void AddMenuItem(ToolStripMenuItem menu, string name, Action M)
        {
            ToolStripMenuItem tsmi = new ToolStripMenuItem(name, null, (object a, EventArgs b) => { M.Invoke(); });
            menu.DropDownItems.Add(tsmi);
        }

        /// <summary>
        /// The item is returned so the caller can add entries to its own drop-down.
        /// </summary>
        private static ToolStripMenuItem AddMenuItem(ToolStripMenuItem menu, string name)
        {
            ToolStripMenuItem tsmi = new ToolStripMenuItem(name, null, OnMenuClick);
            menu.DropDownItems.Add(tsmi);
            return tsmi;
        }

        private void PopulateSub(ToolStripMenuItem menu)
        {
            // Both toggles start unchecked, which matches ANAME being empty at startup.
            Enumerable.ToList(new string[]
            {  "Alpha", "Beta" }).ForEach(delegate (string I)
            {
                AddMenuItem(menu, I, false);
            });

            AddMenuItem(menu, "Reset Proxies", Kernel.AlphaManager.Reset);
            AddMenuItem(menu, "Auto-Rename All Proxies", Kernel.AlphaManager.AutoRenameProxies);
            AddMenuItem(menu, "Auto-Rename All Blocks", Kernel.AlphaManager.AutoRenameBlocks);
            AddMenuItem(menu, "Modular Position", Kernel.AlphaManager.EnsureModularPosition);
            AddMenuItem(menu, "Fit-Scale Proxies", Kernel.AlphaManager.FitScaleAll);
            AddMenuItem(menu, "Fit & Locate On Module", Kernel.AlphaManager.FitAndLocate);
            AddMenuItem(menu, "Update Grid", Kernel.AlphaManager.SetGrid);
            AddMenuItem(menu, "Sync Data", Sync);
            // The click handler here is OnMenuClick, which does nothing, so this item only opens
            // its submenu.
            ToolStripMenuItem tsmi = AddMenuItem(menu, "Global Scale");
            ToolStripItemCollection items = tsmi.DropDownItems;
        }


        private void Sync() { Kernel.AlphaManager.syncData(); }

    }


    /// <summary>
    /// Supplies the name, icon, description, identity and version that Grasshopper shows for this
    /// plug-in.
    /// </summary>
    public class Alpha_S_BuildInfo : GH_AssemblyInfo
    {

        public override string Name => "Alpha-Build";

        public override Bitmap Icon => Properties.Resources.ALPHABUILD_F24w;

        public override string Description => Properties.Resources.description;

        /// <summary>
        /// Grasshopper identifies the plug-in by this fixed Guid. Changing it makes the assembly
        /// count as a different plug-in.
        /// </summary>
        public override Guid Id => new Guid("77345572-6D63-4EF9-9485-D468FD345E38");

        public override string AuthorName => "Studio Zalvaza";

        /// <summary>
        /// Uses the informational version attribute first and falls back to the assembly version
        /// number. The result is null if neither is available.
        /// </summary>
        public override string Version => Assembly.GetExecutingAssembly()
                                         .GetCustomAttribute<AssemblyInformationalVersionAttribute>()
                                         ?.InformationalVersion
                                         ?? Assembly.GetExecutingAssembly().GetName().Version?.ToString();

        public override string AssemblyVersion => Version;

        public override string AuthorContact => "contact@zalvaza.example";
    }


    internal static class Tools
    {
        /// <summary>
        /// Saves the image as an uncompressed BMP and returns those bytes as Base64. Base64ToBitmap
        /// turns the string back into a bitmap.
        /// </summary>
        public static string BitmapToBase64(Bitmap bitmap)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }

        public static Bitmap Base64ToBitmap(string base64String)
        {
            // Input that is not valid base64 throws a FormatException. The stream stays open: GDI+
            // reads from it for the bitmap's whole lifetime.
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(base64String));
            return new Bitmap(ms);
        }
    }



}
