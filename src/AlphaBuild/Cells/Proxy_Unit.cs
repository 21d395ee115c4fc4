/*
 * Wraps a Rhino block definition as a reusable unit and caches each one in two static
 * dictionaries, one keyed by definition id and one by short name. Of returns the cached unit or
 * creates it on first lookup. A definition that is not flagged valid, or whose name does not match
 * the pattern, goes through Register. Register moves the block's geometry to the origin, rescales
 * it to a modular size, renames it to "prefix core size" and flags it in its user dictionary.
 * After that the fit box and frame are derived from the block's objects. Exonerate and Reset
 * remove units from the caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Alpha_Build.Params;
using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Runtime;
using Alpha_Build.AlphaBuild.Adaptor;
using Alpha_Build.AlphaBuild.Primitive;
using Alpha_Build.AlphaBuild.Primitive.Frames;



namespace Alpha_Build.AlphaBuild.Cells
{
    public class Proxy_Unit
    {
        /// <summary>
        /// Rhino lists the four corners at minimum Z first, so these form the bottom rectangle of
        /// the fit box.
        /// </summary>
        private Point3d[] Corners => FitBox.GetCorners().Take(4).ToArray();
        private static readonly Dictionary<Guid, Proxy_Unit> IDBank = new Dictionary<Guid, Proxy_Unit>();
        private static readonly Dictionary<string, Proxy_Unit> NameBank = new Dictionary<string, Proxy_Unit>();
        public const string Prefix = "AlphaBuild_Unit";
        public InstanceDefinition DEF;
        public Frame Frame;
        /// <summary>
        /// For example, "AlphaBuild_Unit Room 300x600" yields core "Room", X "300" and Y "600". The
        /// greedy core backtracks so that only the last "digits x digits" becomes the size.
        /// </summary>
        private static readonly Regex proxyname = new Regex(@"(AlphaBuild_Unit) (?<core>.+) ((?<X>\d+)x(?<Y>\d+))");
        private NamedSize namedSize;
        private string namedCore;

        /// <summary>
        /// UpdateBound runs after either branch, so FitBox and Frame reflect any rescaling that
        /// Register applied.
        /// </summary>
        private Proxy_Unit(InstanceDefinition def)
        {
            DEF = def;
            Match m=proxyname.Match(DEF.Name);
            if (ISAlphaBlock&&m.Success) 
            { 
                GroupCollection gs = m.Groups;
                namedCore = gs["core"].Value;
                namedSize=new NamedSize(gs["X"].Value, gs["Y"].Value); 
            }
            else Register();
            UpdateBound();
        }

        public BoundingBox FitBox { get; private set; }

        public void UpdateBound()
        {
            FitBox = AlphaExtend.GetBoundingBox(DEF.GetObjects(), true);
            Frame = FitBox.ToFrame();
        }


        /// <summary>
        /// BoundingBox is a struct, so the local copy is transformed and FitBox stays unchanged.
        /// </summary>
        public BoundingBox GetFitBox(Transform xform)
        {
            var bb = FitBox;
            bb.Transform(xform);
            return bb;
        }

        public Guid ID => DEF.Id;

        /// <summary>
        /// Drops the prefix and the following space. The name must be longer than the prefix plus
        /// one character, or Substring throws.
        /// </summary>
        public string Name => DEF.Name.Substring(Prefix.Length + 1);
        private bool ISAlphaBlock => DEF.UserDictionary.TryGetBool(Termin.Alpha_Valid.ToString(), out var b) && b;

        public Bound GetBound() => new Bound(Corners);

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so only the Of methods call this, after their
        /// ContainsKey check. The name is read after any renaming by Register.
        /// </summary>
        private static Proxy_Unit AddBlock(InstanceDefinition def)
        {
            Proxy_Unit unit = new Proxy_Unit(def);
            IDBank.Add(def.Id, unit);
            NameBank.Add(unit.Name, unit);
            return unit;
        }
        private static Proxy_Unit AddBlock(string name) => AddBlock(Server.Definition(Prefix + " " + name));
        private static Proxy_Unit AddBlock(Guid g) => AddBlock(Server.Definition(g));
        /// <summary>
        /// The full definition name is built as the prefix, a space, then the given name.
        /// </summary>
        public static Proxy_Unit Of(string name) => NameBank.ContainsKey(name) ? NameBank[name] : AddBlock(name);
        public static Proxy_Unit Of(Guid id) => IDBank.ContainsKey(id) ? IDBank[id] : AddBlock(id);

        /// <summary>
        /// Shares its steps with RegisterDefinition, but it also stores namedCore and namedSize on
        /// this instance.
        /// </summary>
        private void Register()
        {
            RhinoObject[] objs = DEF.GetObjects();
            BoundingBox fitBox = AlphaExtend.GetBoundingBox(objs, true);
            Vector3d delta = fitBox.Diagonal;
            double scaleX = AlphaExtend.GetModularScale(delta.X, out var x);
            double scaleY = AlphaExtend.GetModularScale(delta.Y, out var y);
            // Rhino applies the right operand of the product first, so the fit box's minimum
            // corner moves to the origin before the X and Y scaling about world XY.
            Transform transform = Transform.Scale(Plane.WorldXY, scaleX, scaleY, 1) * Transform.Translation((Vector3d)(-fitBox.Min));
            Server.TransformBlock(DEF, transform);
            Match m = proxyname.Match(DEF.Name);
            // If the name has no parsable core, the whole name is used with its whitespace and
            // hyphens removed.
            namedCore = m.Groups["core"].Success ? m.Groups["core"].Value : Regex.Replace(DEF.Name, @"[\s-]", "");
            // If x is 3 and y is 6, the size text reads "300x600".
            string size = $"{x*100:0}x{y*100:0}";
            namedSize=new NamedSize((int)(x * 100), (int)(y * 100));
            string newName = $"{Prefix} {namedCore} {size}";
            Server.RenameBlock(DEF, newName, "AlphaBuild_Unit Rhino-Block");
            // Setting the valid flag means later loads of this definition read the core and size
            // from the new name instead of registering again.
            DEF.UserDictionary.Set(Termin.Alpha_Valid.ToString(), true);
            DEF.UserDictionary.Set(Termin.Scope.ToString(), size);
        }

        public override string ToString() => $"{namedCore} {namedSize}";

        /// <summary>
        /// A static version of Register that renames the definition with the prefix as its
        /// description and stores no naming state on any instance.
        /// </summary>
        private static void RegisterDefinition(InstanceDefinition def)
        {
            RhinoObject[] objs = def.GetObjects();
            BoundingBox fitBox = AlphaExtend.GetBoundingBox(objs, true);
            Vector3d delta = fitBox.Diagonal;
            double scaleX = AlphaExtend.GetModularScale(delta.X, out var x);
            double scaleY = AlphaExtend.GetModularScale(delta.Y, out var y);
            Transform transform = Transform.Scale(Plane.WorldXY, scaleX, scaleY, 1) * Transform.Translation((Vector3d)(-fitBox.Min));
            Server.TransformBlock(def, transform);
            System.Text.RegularExpressions.Group group = proxyname.Match(def.Name).Groups["core"];
            string core = group.Success ? group.Value : Regex.Replace(def.Name, @"[\s-]", "");
            string size = $"{x * 100:0}x{y * 100:0}";
            string name = Prefix + " " + core + " " + size;
            Server.RenameBlock(def, name, Prefix);
            def.UserDictionary.Set(Termin.Alpha_Valid.ToString(), true);
            def.UserDictionary.Set(Termin.Scope.ToString(), size);
        }
        /// <summary>
        /// Takes the bottom rectangle of the fit box and moves it by the placement transform built
        /// from the orientation and point.
        /// </summary>
        public Bound GetBound(QTM orientation,GPOINT g)
        {
            Transform t=XFromAdapter.ToTransForm(orientation, g);
            var b=GetBound();
            b.Transform(t);
            return b;
        }



        /// <summary>
        /// Clearing the user dictionary also removes the valid flag, so looking this definition up
        /// again would run Register again.
        /// </summary>
        public void Exonerate()
        {
            DEF.UserDictionary.Clear();
            IDBank.Remove(ID);
            NameBank.Remove(Name);
            
        }
        /// <summary>
        /// Only empties the caches. Definitions keep their names and their valid flags.
        /// </summary>
        public static void Reset()
        {
            IDBank.Clear();
            NameBank.Clear();
        }

        /// <summary>
        /// The string constructor uses TryParse, so text that is not numeric leaves the value at 0.
        /// </summary>
        private class NamedSize
        {
            public int X = 0;
            public int Y = 0;
            public NamedSize(string x,string y)
            {
                int.TryParse(x,out X);
                int.TryParse(y,out Y);
            }
            public NamedSize(int x,int y)
            {
                X = x;
                Y = y;
            }
            public override string ToString() => $"{X}x{Y}";
        }
    }
}
