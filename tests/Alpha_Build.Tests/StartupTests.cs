/*
 * Checks the startup hook against Grasshopper's document editor. PriorityLoad must proceed and
 * register the category icon. The first editor built afterwards gets the Alpha-Build menu and
 * toolbar, and a second one gets neither. Clicking menu items toggles a name or sets the grid.
 * Grasshopper's global editor and canvas are cleared before and after the test, and the finally
 * block waits for the background sync that PriorityLoad starts.
 */
using Alpha_Build.Kernel;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Alpha_Build.Tests
{
    public class StartupTests
    {
        [Fact]
        public async Task PriorityLoad_adds_the_menu_and_toolbar_once_on_the_first_canvas_and_their_items_act()
        {
            var doc = await Host.NewDoc();
            var table = AlphaManager.Table;
            var viewport = doc.Views.ActiveView.ActiveViewport;
            var cplane = viewport.GetConstructionPlane();
            // A grid spacing of 1 makes the later change to 300 by Update Grid visible.
            cplane.GridSpacing = 1;
            viewport.SetConstructionPlane(cplane);
            // Clearing the global editor and canvas makes the first editor built below count as
            // the first canvas.
            Instances.DocumentEditor = null;
            Instances.ActiveCanvas = null;
            GH_DocumentEditor first = null, second = null;
            try
            {
                Assert.Equal(GH_LoadingInstruction.Proceed, new AlphaBuild_Startup().PriorityLoad());
                Assert.NotNull(Instances.ComponentServer.GetCategoryIcon(AlphaBuild_Startup.rootName));
                // A new WinForms control installs its own context, which nothing pumps here.
                var context = SynchronizationContext.Current;
                first = new GH_DocumentEditor();
                second = new GH_DocumentEditor();
                // The saved context is put back after both editors are built, so later awaits do
                // not post to the editors' unpumped context.
                SynchronizationContext.SetSynchronizationContext(context);

                var menu = (ToolStripMenuItem)first.MainMenuStrip.Items.Find("mnuAlpha-Build", false).Single();
                Assert.Equal(AlphaBuild_Startup.rootName, menu.Text);
                Assert.Equal(new[] { "Alpha", "Beta", "Reset Proxies", "Auto-Rename All Proxies", "Auto-Rename All Blocks",
                    "Modular Position", "Fit-Scale Proxies", "Fit & Locate On Module", "Update Grid", "Sync Data", "Global Scale" },
                    menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Equal(new[] { "Sync/Reset", "Register", "Sync Layers", "Push Units", "Pull Units", "Delete Unit", "Refresh" },
                    Buttons(first).Select(b => b.Text));
                Assert.All(Buttons(first), b => Assert.True(b.Image != null && b.DisplayStyle == ToolStripItemDisplayStyle.Image && b.AutoToolTip));
                // The second editor must get neither a menu nor toolbar buttons, because they are
                // added only once.
                Assert.Empty(second.MainMenuStrip.Items.Find("mnuAlpha-Build", false));
                Assert.Empty(Buttons(second));

                // The first drop-down item is "Alpha", which adds itself to ANAME while checked
                // and removes itself when unchecked.
                var alpha = (ToolStripMenuItem)menu.DropDownItems[0];
                alpha.PerformClick();
                Assert.True(alpha.Checked);
                Assert.Contains("Alpha", AlphaBuild_Startup.ANAME);
                alpha.PerformClick();
                Assert.False(alpha.Checked);
                Assert.DoesNotContain("Alpha", AlphaBuild_Startup.ANAME);

                menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Update Grid").PerformClick();
                // Update Grid must set both the grid spacing and the snap spacing to 300.
                Assert.Equal(300, viewport.GetConstructionPlane().GridSpacing);
                Assert.Equal(300, viewport.GetConstructionPlane().SnapSpacing);
            }
            finally
            {
                // PriorityLoad's own syncData ends with a Reset: let it finish here.
                await Host.Until(() => AlphaManager.Table != table);
                // A short extra delay gives the work after the table swap time to end before the
                // editors are disposed.
                await Task.Delay(200);
                first?.Dispose();
                second?.Dispose();
                Instances.DocumentEditor = null;
                Instances.ActiveCanvas = null;
            }
        }

        private static ToolStripItem[] Buttons(GH_DocumentEditor editor)
            => ((ToolStrip)editor.Controls[0].Controls[1]).Items.Find("alpha-build", false);
    }
}
