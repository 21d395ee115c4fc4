/*
 * Building keeps a building's stories as a list. Proxy_Unit wraps a Rhino block definition and
 * caches each wrapper in two static dictionaries, one keyed by definition id and one by name. Of
 * returns the cached wrapper or creates one. Creating a wrapper for a block whose name does not
 * fit the proxy format scales, renames and tags that block in the document first. Instance frames
 * are derived from the block's fit box.
 */
using Alpha_Build.AlphaBuild.Adaptor;
using Alpha_Build.AlphaBuild.Primitive.Frames;
using Alpha_Build.Params;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alpha_Build.AlphaBuild.Arrangement
{
    public class Building : List<Topology.Story>
    {
        public List<int> Heights => this.Select(i => i.Height).ToList();
        /// <summary>
        /// Each inner array becomes one Story, created with a null second argument.
        /// </summary>
        public Building(Instance_Unit[][] skelets) => AddRange(skelets.Select((s, level) => new Topology.Story(s, null)));
        public Building(Instance_Unit[] skelets) : this(new[] { skelets } )
        {
        }

        public const double GlobalScope = 1;

        private short[] ToShortArray(byte[] array) => Array.ConvertAll(array, Convert.ToInt16);
        private uint[] ToIntArray(byte[] array) => Array.ConvertAll(array, Convert.ToUInt32);
        public Building() { }
        public Building(List<Topology.Story> skelets) : base(skelets)
        {
            // Stories are ordered by Story's own comparison.
            Sort();
        }
    }
	public class Proxy_Unit
    {
        public ProxyNamer NamedCore { get; }

        /// <summary>
        /// Definitions whose names don't match the format are registered, which rescales and
        /// renames the block; the fit box is then read again, so Size and Center are the scaled ones.
        /// </summary>
        private Proxy_Unit(InstanceDefinition def)
        {
            Def = def;
            NamedCore = new ProxyNamer(Def.Name);
            FitBox = AlphaExtend.GetBoundingBox(Def.GetObjects(), true);
            if (!NamedCore.Matched)
            {
                NamedCore = Register();
                FitBox = AlphaExtend.GetBoundingBox(Def.GetObjects(), true);
            }
            Size = FitBox.ToFrame();
            Center = this.FitBox.PointAt(.5, .5, 0);
        }



        public InstanceDefinition Def { get; }
        public Guid ID => Def.Id;

        private bool ISAlphaBlock
        {
            get
            {
                return Def.UserDictionary.TryGetBool(Termin.Alpha_Valid.ToString(), out var o) && o;
            }
        }
        public PrimeXY Size { get; }
        public Point3d Center { get; }

        /// <summary>
        /// For odd orientations, the center's X and Y are swapped before the zero point is added.
        /// For example, center (3,1) with zero point (10,0) gives (11,3,0).
        /// </summary>
        public Point3d CenterFor(Primitive.QTM orient, XY zeroPoint) => (orient.IsOdd ? new Point3d(Center.Y, Center.X, 0) : Center) + zeroPoint.ToVector();
        public BoundingBox FitBox { get; }
        public BoundingBox GetFitBox(Transform xform)
        {
            // BoundingBox is a struct, so transforming the local copy leaves FitBox unchanged.
            var cage = FitBox;
            cage.Transform(xform);
            return cage;
        }

        public Frame GetProxyFrame() => FitBox.ToFrame();
        public Frame GenerateInstanceFrame(Primitive.QTM orientation, XY zeropoint)
        {
            var proxyFrame = GetProxyFrame();
            proxyFrame.Location.Set(zeropoint);
            // Odd orientations swap the frame's axes, matching the swapped center in CenterFor.
            if (orientation.IsOdd) proxyFrame.Swap();
            return proxyFrame;
        }

        /// <summary>
        /// Static caches are shared by all callers until Reset or Exonerate removes entries.
        /// </summary>
        static readonly Dictionary<Guid, Proxy_Unit> IDBank= new Dictionary<Guid, Proxy_Unit>();
        static readonly Dictionary<string, Proxy_Unit> NameBank = new Dictionary<string, Proxy_Unit>();

        static Proxy_Unit AddBlock(InstanceDefinition def)
        {
            var newProxy = new Proxy_Unit(def);
            IDBank.Add(def.Id, newProxy);
            // The name key is read after construction, so a block renamed by Register is stored
            // under its new AlphaBuild name, not the name passed to Of.
            NameBank.Add(def.Name, newProxy);
            return newProxy;
        }
        static Proxy_Unit AddBlock(string name) => AddBlock(Server.Definition(name));
        static Proxy_Unit AddBlock(Guid g) => AddBlock(Server.Definition(g));

        public static Proxy_Unit Of(string name) => NameBank.ContainsKey(name) ? NameBank[name] : AddBlock(name);
        public static Proxy_Unit Of(Guid id) => IDBank.ContainsKey(id) ? IDBank[id] : AddBlock(id);

        private ProxyNamer Register()
        {

            // GetModularScale returns each axis's scale factor and outputs its module count. The
            // counts become the X and Y of the generated name.
            var sz = FitBox.Diagonal;
            var scaleX = sz.X.GetModularScale(out var ix);
            var scaleY = sz.Y.GetModularScale(out var iy);

            // In a RhinoCommon product the right-hand transform applies first. The fit box's
            // minimum corner is moved to the origin and then scaled in X and Y about the world
            // origin, with Z unchanged.
            Transform prep = Transform.Scale(Plane.WorldXY, scaleX, scaleY, 1
                ) * Transform.Translation((Vector3d)(-FitBox.Min));
            Server.TransformBlock(Def, prep);
            var generated = new ProxyNamer(Def.Name, ix, iy);
            string name = $"{ProxyNamer.Prefix} {generated}";
            Server.RenameBlock(Def, name, $"AlphaBuild Module: [{ix}x{iy}]");
            // This flag is what ISAlphaBlock reads back.
            Def.UserDictionary.Set(Termin.Alpha_Valid.ToString(), true);
            Def.UserDictionary.Set(Termin.Scope.ToString(), generated.Size);
            return generated;
        }
        public override string ToString() => NamedCore.ToString();
        /// <summary>
        /// Clears all of the definition's user data, including the validity flag and scope, and
        /// drops this wrapper from both caches.
        /// </summary>
        public void Exonerate()
        {
            Def.UserDictionary.Clear();
            IDBank.Remove(ID);
            NameBank.Remove(NamedCore.FullName);
        }
        public static void Reset()
        {
            IDBank.Clear();
            NameBank.Clear();
        }
    }

}
