/*
 * Keeps the plugin's shared state for a Rhino document and exposes it as static commands. Block
 * definitions are wrapped as Prototype objects and cached in two dictionaries, one keyed by
 * definition id and one by full name; Of fills them lazily and ResetPrototypes empties them
 * whenever renames make the keys stale. Init must run first, since doc and the definition table
 * are reached through server. syncData loads the /init payload from a local HTTP server, or a
 * saved copy of it, into Table, and Reset then picks the first board and its scope. Other commands
 * fit and snap blocks, set the grid, rename definitions, register the user and push layers.
 */
using Alpha_Build.Forms;
using Alpha_Build.Http;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Params;
using Alpha_Build.Properties;
using Newtonsoft.Json;
using Rhino;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI;
using static Rhino.UI.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Alpha_Build.Kernel
{
    public static class AlphaManager
    {
        /// <summary>
        /// Flag record kept in DefinedPrototypes; ResetPrototypes sets defined back to false on
        /// each entry without removing any.
        /// </summary>
        public class BlockStatistic
        {
            public string name;
            public bool defined;
            public string data;
        }

        /// <summary>
        /// Outcome of syncData: Update when the server answered, FromStack when the saved copy was
        /// used, Error when neither gave data.
        /// </summary>
        public enum InitResult
        {
            Update, FromStack, Error
        }
        #region Static Members
        /// <summary>
        /// Grid and snap size. Reset sets it from the active board, UpdateScope from settings and
        /// SetScope directly, and Validate stores it into definitions.
        /// </summary>
        public static double GlobalScope { get; private set; } = 1;
        public static double GlobalThicknessScale = 1;
        /// <summary>
        /// IDBank and NameBank index the same Prototype objects, one by definition id and one by
        /// full definition name. AddBlock adds to both at once, and Dictionary.Add throws if the
        /// key is already there.
        /// </summary>
        private static readonly Dictionary<Guid, Prototype> IDBank = new Dictionary<Guid, Prototype>();
        private static readonly Dictionary<string, Prototype> NameBank = new Dictionary<string, Prototype>();
        private static readonly ObjectEnumeratorSettings filter = new ObjectEnumeratorSettings { ObjectTypeFilter = ObjectType.InstanceReference };
        /// <summary>
        /// BlockStatistic has no equality override, so this set tells entries apart by reference,
        /// not by name.
        /// </summary>
        public static HashSet<BlockStatistic> DefinedPrototypes = new HashSet<BlockStatistic>();
        /// <summary>
        /// Prepended to names passed to Of(string). It is 11 characters including the trailing
        /// space, and PrototypeName(InstanceDefinition) strips exactly that many.
        /// </summary>
        public const string Prefix = "AlphaBuild ";
        public static SingleServer server;
        /// <summary>
        /// Throws until Init has created server.
        /// </summary>
        public static RhinoDoc doc => server.Doc;
        public static ApiData.InitData Table { get; private set; }


        /// <summary>
        /// Looks the definition up by its prefixed name; Definition(string) throws when none
        /// exists.
        /// </summary>
        private static Prototype AddBlock(string name)
            => AddBlock(Definition(Prefix + name));

        private static Prototype AddBlock(Guid g)
            => AddBlock(Definition(g));





        /// <summary>
        /// Takes the name without Prefix. The lookup key is the full definition name, which matches
        /// what AddBlock stores because PrototypeName(string) returns its argument unchanged; e.g.
        /// Of("Wall") looks up "AlphaBuild Wall".
        /// </summary>
        public static Prototype Of(string name)
        {
            if (!NameBank.ContainsKey(Prefix + name))
                return AddBlock(name);
            return NameBank[Prefix + name];
        }

        /// <summary>
        /// Returns the cached Prototype, or wraps the definition with this id and caches it under
        /// both keys.
        /// </summary>
        public static Prototype Of(Guid id)
        {
            if (!IDBank.ContainsKey(id))
                return AddBlock(id);
            return IDBank[id];
        }



        /// <summary>
        /// Drops a prototype from both caches and clears the data stored on its definition. The
        /// NameBank key removed is Metadata.FullName.
        /// </summary>
        public static void Exonerate(Prototype x)
        {
            x.Def.UserDictionary.Clear();
            IDBank.Remove(x.ID);
            NameBank.Remove(x.Metadata.FullName);
        }

        /// <summary>
        /// def.Name goes through the string overload of PrototypeName, so NameBank is keyed by the
        /// full name including Prefix.
        /// </summary>
        private static Prototype AddBlock(InstanceDefinition def)
        {
            var p = new Prototype(def);
            IDBank.Add(def.Id, p);
            NameBank.Add(PrototypeName(def.Name), p);
            return p;
        }


        #endregion

        public static ApiData.S_Board ActiveBoard { get; set; }


        /// <summary>
        /// Only forgets cached wrappers and leaves the document's definitions untouched. The next
        /// Of call rebuilds a Prototype from the current definition.
        /// </summary>
        public static void ResetPrototypes()
        {
            IDBank.Clear();
            NameBank.Clear();
            foreach (var b in DefinedPrototypes)
                b.defined = false;
        }

        /// <summary>
        /// Needs Table loaded with at least one board, since First throws on an empty list.
        /// Clearing _lm makes LM build a new LayerManager on next use.
        /// </summary>
        public static void Reset()
        {
            ResetPrototypes();
            ActiveBoard = Table.boards.First();
            GlobalScope = ActiveBoard.scope;
            _lm = null;
        }

        public static SingleServer Init()
        {
            server = SingleServer.Create();
            return server;
        }

        /// <summary>
        /// Names follow the order of IDBank.Values, so only prototypes already fetched through Of
        /// are renamed. The caches are cleared afterwards because the NameBank keys still hold the
        /// old names.
        /// </summary>
        public static void AutoRenameProxies()
        {
            var prototypes = IDBank.Values.ToList();
            for (int i = 0; i < prototypes.Count; i++)
                RenameBlock(prototypes[i].Def, AutoName(i), "");
            ResetPrototypes();
        }

        /// <summary>
        /// 25 one-letter strings, starting at G and wrapping round to A–F; e.g. AutoName(52) gives
        /// 52 % 25 = 2, "I", and 52 / 25 = 2, so "I2".
        /// </summary>
        public static readonly string[] ALPHABET = "GHIJKLMNOPQRSTUWXYZABCDEF".Select(I => I.ToString()).ToArray();

        /// <summary>
        /// The first 25 names are the letters of ALPHABET; after them the letters start again with a
        /// round number, so the 26th is "G1".
        /// </summary>
        public static string AutoName(int i) => ALPHABET[i % ALPHABET.Length] + (i < ALPHABET.Length ? "" : (i / ALPHABET.Length).ToString());

        public static void RenameBlock(InstanceDefinition def, string newName, string desc)
            => server.DefTable.Modify(def.Index, newName, desc, true);

        public static void ReDraw() => doc.Views.Redraw();

        public static void AddToBlock(InstanceDefinition def, string newName, string desc) => server.DefTable.Modify(def.Index, newName, desc, true);

        public static InstanceObject RetriveInstance(Guid id) => doc.Objects.Find(id) as InstanceObject;

        /// <summary>
        /// Wraps every instance reference in the document, in the order the object table enumerates
        /// them.
        /// </summary>
        public static List<GH_Unit> AlphaUnits()
        => BlockObjects().Select(i => new GH_Unit(i)).ToList();



        /// <summary>
        /// The list is discarded; only the work done while constructing each GH_Unit remains.
        /// </summary>
        public static void RegisterAllBlocks() => AlphaUnits();

        /// <summary>
        /// Turns a JSON object of string values into a Rhino object through CommonObject.FromJSON.
        /// The cast fails unless that object is an InstanceDefinition, and the objects returned by
        /// GetObjects are not kept.
        /// </summary>
        public static void CreateDefinition(string json)
        {
            ((InstanceDefinition)CommonObject.FromJSON(JsonConvert.DeserializeObject<Dictionary<string, string>>(json))).GetObjects();
        }

        /// <summary>
        /// filter limits the enumeration to instance references, which is what lets every result be
        /// cast to InstanceObject.
        /// </summary>
        public static List<InstanceObject> BlockObjects() => server.Objects.FindByFilter(filter).Cast<InstanceObject>().ToList();

        public static InstanceDefinition Definition(Guid g) => server.DefTable.FindId(g);

        public static InstanceDefinition Definition(string name)
        {
            var d = server.DefTable.Find(name);
            if (d != null) return d;
            throw new Exception("No Proxy is found with name [" + name + "]");
        }

        public static InstanceObject Find(Guid g) => doc.Objects.Find(g) as InstanceObject;







        /// <summary>
        /// Adds one definition per JSON-encoded prototype and returns them in insertion order.
        /// Sorting by dependency count puts prototypes with fewer dependencies first. Because
        /// Select is lazy and ToArray runs it item by item, a nested reference can resolve to a
        /// definition added earlier in the same call. Definitions added before a failing Add stay
        /// in the table.
        /// </summary>
        public static InstanceDefinition[] InjectPrototpe(List<string> jsons, LayerManager lm)
        {
            var ls = jsons.Select(json => JsonConvert.DeserializeObject<EncodedPrototype>(json)).OrderBy(i => i.Dependencies.Count).ToList();
            // Logs each prototype with its dependencies before any is added.
            ls.ForEach(i => RhinoApp.WriteLine(i.name + " :[" + i.Dependencies.Join(" | ") + "]"));
            var table = doc.InstanceDefinitions;
            return ls.Select(df =>
              {
                  var objs = df.GetPsudoObjects(lm);
                  // Only pseudo-objects that name another definition are rebound. The reference is
                  // re-pointed to that definition's current id while keeping its transform.
                  foreach (var o in objs.Where(i => i.Ref != null))
                  {
                      var irg = o.Geo as InstanceReferenceGeometry;
                      var pd = doc.InstanceDefinitions.Find(o.Ref);
                      // An unknown name is logged with "!!!", and the geometry is left as
                      // GetPsudoObjects produced it.
                      if (pd == null) RhinoApp.WriteLine("!!! " + o.Ref);
                      else o.Geo = new InstanceReferenceGeometry(pd.Id, irg.Xform);
                  }
                  // Each definition gets its base point at the world origin.
                  var id = table.Add(
                      df.name,
                      "",
                      Point3d.Origin,
                      objs.Select(i => i.Geo),
                      objs.Select(i => i.Att)
                      );
                  // Add reports failure as -1; the exception message is the definition name.
                  if (id == -1) throw new Exception(df.name);
                  return table[id];
              }).ToArray();
        }
        /// <summary>
        /// SYNC sets this flag, and its continuation clears it whether the task failed or not. A
        /// second SYNC while one runs only prints a warning.
        /// </summary>
        private static bool updatingFlag = false;
        public static void SYNC()
        {
            if (updatingFlag)
            {
                RhinoApp.WriteLine("Please wait till previous updating task is completed!");
                return;
            }
            updatingFlag = true;
            // Not awaited: SYNC returns at once. The outcome, or the innermost exception message,
            // is printed when the task ends.
            syncData().ContinueWith(m =>
            {
                RhinoApp.WriteLine($"Alpha-Build Updating Result: {(m.IsFaulted ? m.Exception.GetBaseException().Message : m.Result.ToString())}");
                updatingFlag = false;
            });
        }

        private static readonly string httproot = "http://localhost:3000";

        /// <summary>
        /// A null or empty answer to GET /init falls back to the copy saved by the last successful
        /// request, and a fresh answer replaces that copy. With data from either source, Table is
        /// replaced and Reset picks the first board, so exceptions from deserializing or from Reset
        /// fault the returned task. On Error, Table and the caches are left as they were.
        /// </summary>
        public static async Task<InitResult> syncData()
        {
            var roughData = await HttpHelpter.Request(httproot + "/init", 5000, HttpHelpter.ReqType.GET);
            var result = InitResult.Update;

            if (string.IsNullOrEmpty(roughData))
            {
                roughData = Settings.Default.RoughData;
                if (string.IsNullOrEmpty(roughData))
                    return InitResult.Error;
                result = InitResult.FromStack;
            }
            else
            {
                Settings.Default.RoughData = roughData;
                Settings.Default.Save();
            }

            InitByRoghData(roughData);
            Reset();
            return result;
        }

        public static void InitByRoghData(string roughData) => Table = JsonConvert.DeserializeObject<ApiData.InitData>(roughData);

        /// <summary>
        /// Only acts on units that reference a block instance. The instance is moved by the
        /// difference between its insertion point and that point passed through AlphaExtend.ToXY
        /// and ToPoint, and the moved copy replaces the original.
        /// </summary>
        public static void EnsureOnModularPosition(GH_Unit a)
        {
            if (!a.IsReferencedGeometry) return;
            var instance = RetriveInstance(a.ReferenceID);
            var p = instance.InsertionPoint;
            var tr = Transform.Translation(AlphaExtend.ToPoint(AlphaExtend.ToXY(p)) - p);
            doc.Objects.Transform(a.ReferenceID, tr, true);
        }

        /// <summary>
        /// Fits every cached prototype, then moves every block instance in the document, not only
        /// instances of those prototypes.
        /// </summary>
        public static void FitAndLocate()
        {
            foreach (var x in IDBank.Values)
                FIT(x);

            EnsureModularPosition();
        }

        /// <summary>
        /// Fits like FitAndLocate but moves no instances, then redraws.
        /// </summary>
        public static void FitScaleAll()
        {
            foreach (var x in IDBank.Values)
                FIT(x);
            ReDraw();
        }

        /// <summary>
        /// Tolerance is 0.001: closedOne(0.9995) is true, closedOne(1.002) is false.
        /// </summary>
        static bool closed(double a, double b) => Math.Abs(a - b) < 0.001;
        static bool closedOne(double a) => Math.Abs(a - 1) < 0.001;

        /// <summary>
        /// The modular scales are only tested, never applied. If the X or Y scale of the bounding
        /// box diagonal is 0.001 or more away from 1, the definition's geometry is shifted so the
        /// box minimum lands on the origin. Metadata is refreshed from the definition name in every
        /// case.
        /// </summary>
        public static void FIT(Prototype x)
        {
            var dg = x.GetBoundingBox().Diagonal;

            var scaleX = AlphaExtend.GetModularScale(dg.X, out int modularX);
            var scaleY = AlphaExtend.GetModularScale(dg.Y, out int modularY);
            if (!closedOne(scaleX) || !closedOne(scaleY))
            {
                var tr = Transform.Translation((Vector3d)(-x.BoundaryBox.Min));
                server.TransformBlock(x.Def, tr);
            }

            x.Metadata.Update(x.Def.Name);
        }

        /// <summary>
        /// Rounds each side of the bounding box through Modularize; Z is ignored.
        /// </summary>
        public static XY Size(Prototype x)
        {
            var dg = x.BoundaryBox.Diagonal;
            return new XY(dg.X.Modularize(), dg.Y.Modularize());
        }

        /// <summary>
        /// Returns metadata built from the name right after fitting, before PushSize runs. It also
        /// records the current GlobalScope on the definition under the Termin.Scope key.
        /// </summary>
        public static PrototypeMetaData Validate(Prototype x)
        {
            FIT(x);
            var y = new PrototypeMetaData(x.Def.Name);
            x.PushSize();
            x.Def.UserDictionary.Set(Termin.Scope.ToString(), GlobalScope);
            return y;
        }


        /// <summary>
        /// Expects the name to begin with Prefix; names shorter than 11 characters make Substring
        /// throw.
        /// </summary>
        public static string PrototypeName(InstanceDefinition def) => def.Name.Substring(Prefix.Length);
        public static string PrototypeName(string defName) => defName;
        #region Preference
        private static Settings settings() => Settings.Default;

        /// <summary>
        /// Snaps all block instances in the document, then redraws once.
        /// </summary>
        public static void EnsureModularPosition()
        {
            AlphaUnits().ForEach(i => EnsureOnModularPosition(i));
            doc.Views.Redraw();
        }

        #endregion

        #region MatchParameters
        public static void UpdateScope() => GlobalScope = settings().GlobalScope;

        /// <summary>
        /// Keeps memory and saved settings in step, and makes the active viewport's grid and snap
        /// spacing equal the new scope.
        /// </summary>
        public static void SetScope(double scope)
        {
            GlobalScope = scope;
            var st = settings();
            st.GlobalScope = scope;
            st.Save();
            SetGrid(scope, true);
        }

        public static void SetGrid() => SetGrid(GlobalScope, true);

        /// <summary>
        /// Only the active viewport changes: its construction plane is read, edited and written
        /// back. With refresh false the redraw is left to the caller.
        /// </summary>
        public static void SetGrid(double size, bool refresh)
        {
            var v = doc.Views.ActiveView;
            var c = v.ActiveViewport;
            var r = c.GetConstructionPlane();
            r.GridSpacing = size;
            r.SnapSpacing = size;
            c.SetConstructionPlane(r);
            if (refresh) v.Redraw();
        }
        #endregion

        public static void Show(object s) => ShowMessage(s.ToString(), "Alpha.Build");
        public static void Send(string s) => RhinoApp.WriteLine(s);

        public static void AutoRenameBlocks()
        {
            var d = doc.InstanceDefinitions;
            // Renames by table index.
            for (int i = 0; i < d.Count; i++)
                d.Modify(i, AutoName(i), "", true);
            // Cached prototypes are dropped because their NameBank keys hold the old names.
            ResetPrototypes();
        }

        public static void CreateUser() => CreateUser(null);

        /// <summary>
        /// A saved registration is echoed and must be confirmed with Yes before registering again.
        /// Without a name argument the user is asked for one, and cancelling stops here. The
        /// request runs without being awaited.
        /// </summary>
        public static void CreateUser(string name)
        {
            string registration = Settings.Default.Registration;
            if (!string.IsNullOrEmpty(registration))
            {
                Send(registration);
                var s_user = JsonConvert.DeserializeObject<ApiHelper.S_User>(registration);
                if (ShowMessage("You have already been registered with name: " + s_user.name + ". " +
                    "Are you sure to register your machine again?", "Registering", ShowMessageButton.YesNo, ShowMessageIcon.Information) != ShowMessageResult.Yes)
                    return;
            }

            if (string.IsNullOrEmpty(name) && !ShowEditBox("S_User Registration", "Please Enter Your Name:", null, false, out name)) return;

            ApiHelper.PostUser(RetriveMAC(), name);
        }

        /// <summary>
        /// Takes the first interface whose physical address is not empty; "FFFFFFFF" is sent when
        /// none has one.
        /// </summary>
        private static string RetriveMAC() => NetworkInterface.GetAllNetworkInterfaces().Select(i => i.GetPhysicalAddress().ToString()).FirstOrDefault(i => i != "") ?? "FFFFFFFF";
        /// <summary>
        /// Resets the cached layer manager and shows the names it then holds.
        /// </summary>
        public static void MatchLayers()
        {
            Send("Set Layers...");
            LM.Reset();
            Show(LM.Join(" | ", i => i.name));
        }

        /// <summary>
        /// Built on first use and kept until Reset or ResetLayer replaces _lm.
        /// </summary>
        public static LayerManager LM => _lm ?? (_lm = CreateLayerManager());

        /// <summary>
        /// async void: exceptions here are not returned to the caller. Layers are pushed, then
        /// synced so the server ids are known, then the parent links are pushed. It stops when no
        /// data can be had yet (no answer and no saved copy) and when the push gets no answer.
        /// </summary>
        public static async void PushLayers()
        {
            Send("Push Layers...");
            if (Table == null && await syncData() == InitResult.Error) return;
            // A fresh manager is used here, not the cached LM.
            var layerManager = CreateLayerManager();

            var ls = layerManager.PrepareDataToPush();

            var res = await ApiHelper.POST("/inject/layers", layerManager.ToArray());
            if (string.IsNullOrEmpty(res)) return;
            await syncData();
            // ParentalFix gets the layer list just reloaded from the server. The answer to this
            // second POST is not checked.
            var parents = layerManager.ParentalFix(Table.layers);
            await ApiHelper.POST("/inject/layers", parents);
            Show(ls.Join(" | ", i => i.name));
        }

        public static void SetBoard() => Send("Set S_Board...");

        private static LayerManager _lm;

        private static LayerManager CreateLayerManager()
        {
            return new LayerManager(doc.Layers);
        }

        /// <summary>
        /// Passing null makes the next LM access build a new manager from doc.Layers.
        /// </summary>
        public static void ResetLayer(LayerManager layerManager = null)
        {
            _lm = layerManager;
        }


        public static void GetUnit()
        {

        }

        public static void PushUnit()
        {

        }

        private static void Print(string message) => RhinoApp.WriteLine(message);

        /// <summary>
        /// Builds the name list for SetUnitForm: the names of all selected objects when each is a
        /// block instance, and null when any is not. With nothing selected it prints a prompt and
        /// opens no dialog.
        /// </summary>
        public static void PrepareToPushUnit()
        {
            var objs = doc.Objects.GetSelectedObjects(false, false).ToList();
            if (!objs.Any())
            {
                Print("Please select on one or a set of blocks or objects!!!");
                return;
            }
            var data = new AlphaLayout.TransferingData();
            if (objs.Count > 1)
            {
                if (objs.TrueForAll(i => i is InstanceObject))
                    data.names = objs.Cast<InstanceObject>().Select(i => i.Name).ToList();
                else data.names = null;
            }
            else if (objs.Count == 1 && objs[0] is InstanceObject i)
                data.names = new List<string> { i.Name };
            else data.names = null;

            ShowDialog<SetUnitForm>(data);
        }

        public static void PrepareToGetUnit()
        {
        }

        /// <summary>
        /// T is built through a constructor taking TransferingData, even though the constraint also
        /// requires a parameterless one. The dialog is modal over Rhino's main window.
        /// </summary>
        public static void ShowDialog<T>(AlphaLayout.TransferingData data = null) where T : AlphaLayout, new()
        {
            new AlphaUI(Activator.CreateInstance(typeof(T), data) as T).ShowModal(RhinoEtoApp.MainWindow);
        }
    }
}
