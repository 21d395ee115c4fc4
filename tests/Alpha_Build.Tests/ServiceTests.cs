/*
 * Integration tests against the data service on localhost port 3000 and the shared Settings store.
 * They cover startup sync, reset, falling back offline to the saved copy, registration, layer sync
 * in both directions, and the Emerald and Moloko components. Tests with the Service=Down trait
 * expect the service to be unreachable, so they must be run apart from the others. The helpers at
 * the end run commands the way the host would. UiContext stands in for the UI context on which an
 * async void press ends. Press and Idle queue a command's continuations on one exclusive
 * scheduler. Capture swaps console input and output around an async action. Get reads a service
 * path as JSON.
 */
using Alpha_Build.Components.Misc;
using Alpha_Build.Kernel;
using Alpha_Build.Properties;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Alpha_Build.Tests
{
    public class ServiceTests
    {
        [Fact]
        public async Task Startup_sync_loads_the_service_data_and_saves_the_reply()
        {
            // Emptying the saved copy ensures the copy checked below is the one this sync writes.
            Settings.Default.RoughData = "";
            AlphaManager.Init();
            // With the service up, the result expected is Update.
            Assert.Equal(AlphaManager.InitResult.Update, await AlphaManager.syncData());

            var saved = JObject.Parse(Settings.Default.RoughData);
            // The saved boards must match what /init returns now.
            Assert.Equal((await Get("/init"))["boards"].ToString(), saved["boards"].ToString());
            Assert.Equal(("GLB", 300.0), (AlphaManager.ActiveBoard.name, AlphaManager.GlobalScope));
            // The loaded layers must keep the saved order and names.
            Assert.Equal(saved["layers"].Select(l => (string)l["name"]), AlphaManager.Table.layers.Select(l => l.name));
            Assert.Equal(saved["channels"].Count(), AlphaManager.Table.channels.Count);
        }

        [Fact]
        public async Task Sync_button_pressed_twice_only_asks_to_wait_and_frees_itself_when_done()
        {
            await Host.NewDoc();
            // A stub copy with a board named OLD is loaded, so the final check shows the sync
            // replaced it with the service's GLB board.
            AlphaManager.InitByRoghData("{\"boards\":[{\"name\":\"OLD\",\"scope\":5}]}");
            var output = await Capture("", async o =>
            {
                // The first sync cannot end between the two presses (see Press).
                var presses = await Press(AlphaManager.SYNC, AlphaManager.SYNC);
                // Count reads the writer's current text, so this polls until the first sync has
                // reported.
                await Host.Until(() => Count(o, "Updating Result") == 1);
                // Idle waits for the piece running on the scheduler now, so the third press comes
                // after the first sync has finished everything it queued.
                await Idle(presses);
                AlphaManager.SYNC();
                await Host.Until(() => Count(o, "Updating Result") == 2);
            });

            // Exactly one wait message is expected, because only the second press was turned away.
            Assert.Equal(1, Count(output, "Please wait till previous updating task is completed!"));
            Assert.Equal(2, Count(output, "Updating Result"));
            Assert.Equal(("GLB", 300.0), (AlphaManager.ActiveBoard.name, AlphaManager.GlobalScope));
        }

        [Fact]
        public async Task Reset_empties_the_caches_and_takes_board_and_scope_again()
        {
            var doc = await Host.NewDoc();
            Host.Block(doc, "ResetMe", 300, 300);
            var cached = AlphaManager.Of("ResetMe");
            var layers = AlphaManager.LM;
            // A statistic marked defined is added to the shared list so the test can see Reset
            // clear the flag. It is removed again in finally.
            var stat = new AlphaManager.BlockStatistic { name = "ResetMe", defined = true };
            AlphaManager.DefinedPrototypes.Add(stat);
            // Clearing the active board lets the test check that Reset sets it again.
            AlphaManager.ActiveBoard = null;
            try
            {
                Assert.Same(cached, AlphaManager.Of("ResetMe"));
                AlphaManager.Reset();
                Assert.NotSame(cached, AlphaManager.Of("ResetMe"));
                Assert.NotSame(layers, AlphaManager.LM);
                Assert.False(stat.defined);
                Assert.Equal(("GLB", 300.0), (AlphaManager.ActiveBoard.name, AlphaManager.GlobalScope));
            }
            finally { AlphaManager.DefinedPrototypes.Remove(stat); }
        }

        [Fact, Trait("Service", "Down")]
        public async Task Offline_sync_errs_without_a_saved_copy_and_reads_the_saved_copy_otherwise()
        {
            var saved = Settings.Default.RoughData;
            try
            {
                // With no saved copy and no service, the sync gives Error.
                Settings.Default.RoughData = "";
                Assert.Equal(AlphaManager.InitResult.Error, await AlphaManager.syncData());

                // A minimal copy holds one board, no channels and one layer, so the layer name
                // proves the data came from this copy.
                Settings.Default.RoughData = "{\"boards\":[{\"id\":1,\"name\":\"GLB\",\"scope\":300}],\"channels\":[],"
                    + "\"layers\":[{\"id\":9,\"name\":\"Saved copy\",\"color\":-1,\"scale\":1,\"tags\":[],\"parent\":0}]}";
                Assert.Equal(AlphaManager.InitResult.FromStack, await AlphaManager.syncData());
                Assert.Equal("Saved copy", AlphaManager.Table.layers.Single().name);
                Assert.Equal(("GLB", 300.0), (AlphaManager.ActiveBoard.name, AlphaManager.GlobalScope));
            }
            finally { Settings.Default.RoughData = saved; }
        }

        [Fact, Trait("Service", "Down")]
        public async Task Offline_push_layers_ends_without_an_error_and_shows_nothing_as_pushed()
        {
            var saved = Settings.Default.RoughData;
            try
            {
                await Host.NewDoc();
                // Both no saved copy and a copy with no layers must give the same quiet ending.
                foreach (var copy in new[] { "", "{\"boards\":[{\"id\":1,\"name\":\"GLB\",\"scope\":300}],\"channels\":[],\"layers\":[]}" })
                {
                    Settings.Default.RoughData = copy;
                    AlphaManager.InitByRoghData("null"); // nothing loaded yet, as at a start without the service
                    var ui = new UiContext();
                    // PushLayers runs inside UiContext. Done is set when the async void press
                    // completes, through the context's OperationCompleted.
                    var message = await Capture("", async o => { ui.Run(AlphaManager.PushLayers); await Host.Until(() => ui.Done); });
                    Assert.True(ui.Done);
                    // Anything the press throws after its first await is posted to the context and
                    // kept in Error, so null means nothing was thrown.
                    Assert.Null(ui.Error);
                    // No "[Alpha.Build]" report line means nothing is shown as pushed.
                    Assert.DoesNotContain("[Alpha.Build]", message);
                }
            }
            finally { Settings.Default.RoughData = saved; }
        }

        [Fact]
        public async Task Register_posts_the_name_shows_the_state_and_asks_before_registering_again()
        {
            await Host.NewDoc();
            var before = Settings.Default.Registration;
            var name = "Reg-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                Settings.Default.Registration = "";
                // The typed name followed by a newline answers the name prompt that comes when no
                // registration is saved.
                var first = await Capture(name + "\n", async o =>
                {
                    var press = await Press(AlphaManager.CreateUser);
                    await Host.Until(() => Settings.Default.Registration != "");
                    // Waiting for the scheduler lets the rest of CreateUser write its message
                    // before Capture restores the console.
                    await Idle(press);
                });
                var user = JObject.Parse(Settings.Default.Registration);
                Assert.Equal(name, (string)user["name"]);
                // Either state is accepted.
                Assert.Contains((string)user["state"], new[] { "registered", "updated" });
                Assert.Contains($"[{name}] has been {user["state"]}", first);
                // The service's user list must hold this name with the same id the reply gave.
                Assert.Contains((await Get("/rough/users")).Children(), u => (string)u["name"] == name && (int)u["id"] == (int)user["id"]);

                // CreateUser is called synchronously here, so all of its console reads happen
                // before it returns. "n" answers the re-registration question, and "Other" is
                // never read as a name.
                var second = await Capture("n\nOther\n", o => { AlphaManager.CreateUser(); return Task.CompletedTask; });
                Assert.Contains("already been registered with name: " + name, second);
                Assert.DoesNotContain("Please Enter Your Name", second);
            }
            finally
            {
                Settings.Default.Registration = before;
                Settings.Default.Save();
            }
        }

        [Fact]
        public async Task Sync_layers_puts_the_service_layers_into_the_document()
        {
            var doc = await Host.NewDoc();
            var message = await Capture("", o => { AlphaManager.MatchLayers(); return Task.CompletedTask; });

            var layers = AlphaManager.Table.layers;
            Assert.Contains("[Alpha.Build] " + string.Join(" | ", layers.Select(l => l.name)), message);
            foreach (var sl in layers)
            {
                var dl = doc.Layers.FindName(sl.name);
                Assert.Equal(sl.color, dl.Color.ToArgb());
                // A layer's plot weight is its service scale divided by ten: a scale of 4 gives
                // 0.4.
                Assert.Equal(sl.scale / 10.0, dl.PlotWeight);
                Assert.Equal(string.Join(";", sl.tags), dl.GetUserString("tags"));
                // The global_id entry ties each document layer to the id of its service layer.
                Assert.Equal(sl.id, dl.UserDictionary.GetInteger("global_id"));
                // A parent id that matches no service layer means the document layer must have no
                // parent, shown as Guid.Empty.
                var parent = layers.SingleOrDefault(p => p.id == sl.parent);
                Assert.Equal(parent == null ? Guid.Empty : doc.Layers.FindName(parent.name).Id, dl.ParentLayerId);
            }
            // At least one layer, Walls, has a parent, so the parent branch above is actually
            // checked.
            Assert.Contains(layers, l => l.name == "Walls" && l.parent > 0);
        }

        [Fact]
        public async Task Push_layers_gives_new_document_layers_ids_and_parents_on_the_service()
        {
            var doc = await Host.NewDoc();
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var parent = doc.Layers[doc.Layers.Add("Push-" + tag, Color.FromArgb(255, 10, 20, 30))];
            // A plot weight of 0.4 is expected to reach the service as scale 4, the inverse of the
            // division by ten in the layer sync.
            parent.PlotWeight = 0.4;
            var child = doc.Layers[doc.Layers.Add("Pushed child-" + tag, Color.Orange)];
            child.ParentLayerId = parent.Id;

            var message = await Capture("", async o =>
            {
                AlphaManager.PushLayers();
                // The push reports asynchronously, so the test polls the captured output for its
                // report line.
                await Host.Until(() => o.ToString().Contains("[Alpha.Build]"));
            });
            // The report lists the pushed layers with the parent first, separated by " | ".
            Assert.Contains($"Push-{tag} | Pushed child-{tag}", message);

            var held = (await Get("/rough/layers")).Children().ToList();
            var p = held.Single(l => (string)l["name"] == parent.Name);
            var c = held.Single(l => (string)l["name"] == child.Name);
            Assert.Equal((Color.FromArgb(255, 10, 20, 30).ToArgb(), 4), ((int)p["color"], (int)p["scale"]));
            // The child's parent on the service is the parent's new service id.
            Assert.Equal((int)p["id"], (int)c["parent"]);
            // The id the service gave the child is written back to the document layer.
            Assert.Equal((int)c["id"], child.UserDictionary.GetInteger("global_id"));
        }

        [Fact]
        public async Task Emerald_posts_the_user_only_when_asked_and_shows_the_reply()
        {
            await Host.NewDoc();
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var idle = new Emerald();
            // The last input, false, leaves the component idle: its first output stays empty and
            // nothing is posted.
            Assert.Empty(Host.Solve(idle, "Idle-" + tag, "beta", "M-" + tag, false)[0]);

            var emerald = new Emerald();
            Host.Solve(emerald, "Emerald-" + tag, "beta", "M-" + tag, true);
            // The reply comes later, so the test polls the first output.
            await Host.Until(() => Host.Outputs(emerald)[0].Any());

            var reply = JObject.Parse(Host.Outputs(emerald)[0].Single().ToString());
            Assert.Equal(("Emerald-" + tag, "M-" + tag, "beta"), ((string)reply["name"], (string)reply["machine"], (string)reply["type"]));
            var users = (await Get("/rough/users")).Children().ToList();
            Assert.Contains(users, u => (int)u["id"] == (int)reply["id"] && (string)u["name"] == "Emerald-" + tag);
            // The idle component's name never reaches the service.
            Assert.DoesNotContain(users, u => (string)u["name"] == "Idle-" + tag);
            Assert.Empty(Host.Outputs(idle)[0]);
        }

        [Fact]
        public async Task Moloko_lists_a_bank_with_its_address_and_tells_the_error()
        {
            await Host.NewDoc();
            var users = new Moloko();
            // With no inputs the component lists the users bank. Output 0 holds the items, output
            // 1 the address and output 2 the error text, which is empty here.
            Host.Solve(users);
            await Host.Until(() => Host.Outputs(users)[1].Any());
            var o = Host.Outputs(users);
            Assert.Contains("admin", o[0].Select(g => g.ToString()));
            Assert.Equal(("http://localhost:3000/rough/users", ""), (o[1].Single().ToString(), o[2].Single().ToString()));

            var missing = new Moloko();
            // An unknown path gives no items and an error naming the full address.
            Host.Solve(missing, "nothing");
            await Host.Until(() => Host.Outputs(missing)[2].Any());
            o = Host.Outputs(missing);
            Assert.Empty(o[0]);
            Assert.Equal("No answer from http://localhost:3000/rough/nothing", o[2].Single().ToString());
        }

        private static async Task<JToken> Get(string tail) => JToken.Parse(await ApiHelper.GET(tail));

        /// <summary>
        /// The host's UI context, on which an async void press ends: it runs what is posted to it
        /// at once and keeps what that throws.
        /// </summary>
        private class UiContext : SynchronizationContext
        {
            public Exception Error;
            public bool Done;
            /// <summary>
            /// Each posted callback runs at once on the caller's thread. What it throws is kept
            /// instead of being rethrown.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { try { d(state); } catch (Exception e) { Error = e; } }
            /// <summary>
            /// The async void method builder calls this when the press's method ends, which marks
            /// the press as done.
            /// </summary>
            public override void OperationCompleted() => Done = true;
            /// <summary>
            /// Making this the current context lets an async void press capture it. The previous
            /// context comes back once the synchronous part has returned.
            /// </summary>
            public void Run(Action press)
            {
                var old = Current;
                SetSynchronizationContext(this);
                try { press(); }
                finally { SetSynchronizationContext(old); }
            }
        }

        /// <summary>
        /// Runs the presses as one task on an exclusive scheduler. What they leave running (awaits
        /// without a synchronization context, ContinueWith) queues there too, one piece at a time,
        /// so nothing of it runs between the presses, and Idle waits for the piece running now.
        /// </summary>
        private static async Task<TaskScheduler> Press(params Action[] presses)
        {
            // A new pair is made for each call, so each sequence of presses gets its own queue.
            var scheduler = new ConcurrentExclusiveSchedulerPair().ExclusiveScheduler;
            await Task.Factory.StartNew(() => { foreach (var p in presses) p(); }, CancellationToken.None, TaskCreationOptions.None, scheduler);
            return scheduler;
        }

        private static Task Idle(TaskScheduler scheduler)
            => Task.Factory.StartNew(() => { }, CancellationToken.None, TaskCreationOptions.None, scheduler);

        private static int Count(object text, string part)
        {
            var s = text.ToString();
            int n = 0;
            // The search starts again one character after each match, so overlapping matches are
            // counted: "aa" occurs twice in "aaa".
            for (int i = s.IndexOf(part); i >= 0; i = s.IndexOf(part, i + 1)) n++;
            return n;
        }

        /// <summary>Runs the action with the console input given and returns what it wrote to the console.</summary>
        private static async Task<string> Capture(string input, Func<StringWriter, Task> act)
        {
            var (oldIn, oldOut) = (Console.In, Console.Out);
            var o = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(o);
            // Awaiting the action keeps both redirections in place for the whole async run,
            // polling included.
            try { await act(o); }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            return o.ToString();
        }
    }
}
