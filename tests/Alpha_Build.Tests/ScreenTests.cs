/*
 * Tests the plug-in's Eto dialogs and one WinForms panel without a user. A static Eto style hook
 * records each AlphaUI as it is built. The Console helper swaps console output and input around a
 * call, so a test can read what a command prints and feed it answers. The registration test writes
 * to the shared settings and puts the previous registration back in a finally block.
 */
using Alpha_Build.Forms;
using Alpha_Build.Kernel;
using Alpha_Build.Properties;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using Rhino.UI;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Alpha_Build.Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// Holds the most recent AlphaUI built anywhere, as set by the style hook. It is static and
        /// shared, so a test sets it to null before acting and reads it afterwards.
        /// </summary>
        private static AlphaUI shown;

        /// <summary>
        /// Runs once, before the class's first test, so the hook is in place before any dialog is
        /// built.
        /// </summary>
        static ScreenTests()
        {
            // Eto styles every new widget of a type: the dialogs AlphaManager builds are caught here.
            Eto.Style.Add<AlphaUI>(null, d => shown = d);
        }

        [Fact]
        public async Task Push_Units_says_so_without_a_selection_and_opens_Push_Unit_on_selected_blocks()
        {
            var doc = await Host.NewDoc();
            var def = Host.Block(doc, "PushUnits", 600, 300);
            var a = Host.Place(doc, def, Transform.Identity);
            var b = Host.Place(doc, def, Transform.Translation(900, 0, 0));

            // Clearing the field lets the null check below show whether this call built a dialog.
            shown = null;
            var output = Console(AlphaManager.PrepareToPushUnit);
            Assert.Contains("Please select on one or a set of blocks or objects!!!", output);
            Assert.Null(shown);

            // With both instances selected, the second call gets past the selection check and
            // opens the dialog.
            a.Select(true);
            b.Select(true);
            Console(AlphaManager.PrepareToPushUnit);
            Assert.NotNull(shown);
            Assert.Equal("Push Unit", shown.Title);
            Assert.Same(RhinoEtoApp.MainWindow, shown.Owner);
            // Single requires exactly one AlphaLayout child, and its type shows which form the
            // dialog wraps.
            var layout = shown.Children.OfType<AlphaLayout>().Single();
            Assert.IsType<SetUnitForm>(layout);
            Assert.Contains(layout.Children, c => c is Eto.Forms.CheckBoxList);
        }

        [Fact]
        public void Pull_Units_opens_Get_Unit()
        {
            shown = null;
            // The toolbar's "Pull Units" button runs ShowDialog<GetUnitForm>().
            AlphaManager.ShowDialog<GetUnitForm>();
            Assert.Equal("Get Unit", shown.Title);
            Assert.IsType<GetUnitForm>(shown.Children.OfType<AlphaLayout>().Single());
        }

        [Fact]
        public void AlphaUI_OK_runs_OkTask_and_Abort_runs_AbortTask()
        {
            var dialog = new AlphaUI(new SetUnitForm());
            // Only buttons placed directly in the dialog's content are kept, so any buttons inside
            // the wrapped form are left out.
            var buttons = dialog.Children.OfType<Eto.Forms.Button>().Where(i => i.Parent == dialog.Content).ToList();
            Assert.Equal(new[] { "OK", "Abort" }, buttons.Select(i => i.Text));

            // Trim makes the check ignore whatever line breaks or spaces the click handlers write
            // around their text.
            Assert.Equal("Mercy!", Console(buttons[0].PerformClick).Trim());
            Assert.Equal("Damn!!!", Console(buttons[1].PerformClick).Trim());
        }

        [Fact]
        public async Task Form_CreatePrototype_button_runs_CreateUser()
        {
            await Host.NewDoc();
            var form = new Form_CreatePrototype();
            var push = form.Children.OfType<Eto.Forms.Button>().Single();
            Assert.Equal("Push !", push.Text);

            // CreateUser asks on the console (a re-registration question first when already
            // registered); end of input answers No / cancels, so nothing is posted.
            var output = Console(push.PerformClick, "");
            // The pattern accepts either prompt, so the check passes whether or not a registration
            // is already saved.
            Assert.Matches(@"\[(S_User Registration\] Please Enter Your Name:|Registering\] You have already been registered)", output);

            // A name typed into the form is the one registered, without asking for it again.
            var before = Settings.Default.Registration;
            // An eight-hex-character random suffix keeps the name different on the service from
            // one run to the next.
            var name = "Form-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                // With the registration empty, CreateUser takes the new-registration path instead
                // of the re-registration question.
                Settings.Default.Registration = "";
                form.Children.OfType<Eto.Forms.TextBox>().Single().Text = name;
                Assert.DoesNotContain("Please Enter Your Name", Console(push.PerformClick, ""));
                // The registration is only written once the reply arrives, so the test waits for
                // it before parsing.
                await Host.Until(() => Settings.Default.Registration != "");
                Assert.Equal(name, (string)JObject.Parse(Settings.Default.Registration)["name"]);
            }
            finally
            {
                // Restoring and saving means other tests and later runs see the registration that
                // was there before.
                Settings.Default.Registration = before;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void Panelio_lays_out_and_shows_its_controls()
        {
            // Building a WinForms form installs its own synchronization context, which nothing
            // pumps here. The current context is kept so it can be put back right after
            // construction.
            var context = SynchronizationContext.Current;
            using (var form = new Garvetro.Panelio())
            {
                SynchronizationContext.SetSynchronizationContext(context);
                form.Show();
                // DoEvents handles the pending messages, so layout and visibility are applied
                // before any bounds are read.
                System.Windows.Forms.Application.DoEvents();
                var controls = form.Controls.Cast<System.Windows.Forms.Control>().ToList();
                var group = controls.OfType<System.Windows.Forms.GroupBox>().Single();
                // Fifteen top-level controls, the group box among them, and four controls inside
                // the group.
                Assert.Equal(15, controls.Count);
                Assert.Equal(4, group.Controls.Count);
                // Each control must be visible and lie wholly inside the client area. The
                // control's name is the failure message.
                Assert.All(controls, c => Assert.True(c.Visible && form.ClientRectangle.Contains(c.Bounds), c.Name));
                Assert.All(group.Controls.Cast<System.Windows.Forms.Control>(), c => Assert.True(c.Visible && c.Width > 0, c.Name));
                Assert.Equal(System.Drawing.Color.FromArgb(128, 128, 128), controls.OfType<Grasshopper.GUI.GH_ColourPicker>().Single().Colour);
                form.Close();
            }
        }

        /// <summary>Runs the action with the console's output captured (and its input given); gives the output.</summary>
        private static string Console(Action action, string input = "")
        {
            // Both streams are saved so the finally block restores them even when the action
            // throws.
            var (oldOut, oldIn) = (System.Console.Out, System.Console.In);
            var output = new StringWriter();
            System.Console.SetOut(output);
            // A StringReader over the input ends when the text runs out. The registration test
            // relies on that end of input as its answer.
            System.Console.SetIn(new StringReader(input));
            try { action(); }
            finally
            {
                System.Console.SetOut(oldOut);
                System.Console.SetIn(oldIn);
            }
            // The writer keeps everything written while it was the output, so it can still be read
            // after the original stream is restored.
            return output.ToString();
        }
    }
}
