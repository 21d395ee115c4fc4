// Stand-in for RhinoCommon (Rhino is a CAD host these machines lack): common objects, user data and their archive encoding.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using Rhino.Collections;
using Rhino.FileIO;
using Rhino.Geometry;

namespace Rhino.FileIO
{
    /// <summary>
    /// Mimics RhinoCommon's common-object base with its user strings and user dictionary, along
    /// with JSON serialization. ToJSON writes the type name, the object's own data and, optionally,
    /// the user strings to a binary stream and encodes it as base64. FromJSON and FromBase64String
    /// read it back through Archive.Decode. The bytes use this code's own layout rather than a 3dm
    /// archive, so they round-trip only within this code.
    /// </summary>
    public class SerializationOptions
    {
        public bool WriteUserData { get; set; } = true;
    }
}

namespace Rhino.Collections
{
    /// <summary>Named values kept on an object (the user dictionary).</summary>
    public class ArchivableDictionary
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

        public object this[string key] => items[key];
        public string[] Keys => items.Keys.ToArray();
        public object[] Values => items.Values.ToArray();

        public bool Set(string key, bool val) => SetValue(key, val);
        public bool Set(string key, int val) => SetValue(key, val);
        public bool Set(string key, double val) => SetValue(key, val);
        public bool Set(string key, string val) => SetValue(key, val);
        public bool Set(string key, System.Drawing.Size val) => SetValue(key, val);
        public bool Set(string key, System.Drawing.SizeF val) => SetValue(key, val);

        private bool SetValue(string key, object val)
        {
            items[key] = val;
            return true;
        }

        public void Clear() => items.Clear();

        public bool TryGetBool(string key, out bool value)
        {
            var ok = items.TryGetValue(key, out var v) && v is bool;
            value = ok && (bool)v;
            return ok;
        }

        /// <summary>Throws KeyNotFoundException when the key is absent.</summary>
        public int GetInteger(string key) => (int)items[key];

        internal ArchivableDictionary Clone()
        {
            var d = new ArchivableDictionary();
            foreach (var kv in items) d.items[kv.Key] = kv.Value;
            return d;
        }
    }
}

namespace Rhino.Runtime
{
    public abstract class CommonObject
    {
        private ArchivableDictionary userDictionary;
        private NameValueCollection userStrings = new NameValueCollection();

        public ArchivableDictionary UserDictionary => userDictionary ?? (userDictionary = new ArchivableDictionary());

        public bool SetUserString(string key, string value)
        {
            if (value == null) userStrings.Remove(key);
            else userStrings[key] = value;
            return true;
        }

        public string GetUserString(string key) => userStrings[key];

        /// <summary>A copy of the object's user strings.</summary>
        public NameValueCollection GetUserStrings() => new NameValueCollection(userStrings);

        internal virtual CommonObject Clone()
        {
            var c = (CommonObject)MemberwiseClone();
            c.userStrings = new NameValueCollection(userStrings);
            c.userDictionary = userDictionary?.Clone();
            return c;
        }

        internal virtual void WriteData(BinaryWriter w) => throw new NotSupportedException(GetType().Name + " is not archived by this stand-in");

        /// <summary>
        /// {"version","archive3dm","opennurbs","data"}: data is the base64 of the stand-in's own
        /// encoding (type name, values, then the user strings when WriteUserData is set).
        /// </summary>
        public string ToJSON(SerializationOptions options)
        {
            var data = Archive.Encode(this, options?.WriteUserData ?? true);
            return string.Format(CultureInfo.InvariantCulture,
                "{{\"version\":10000,\"archive3dm\":{0},\"opennurbs\":{1},\"data\":\"{2}\"}}",
                Archive.Version3dm, Archive.OpenNurbsVersion, data);
        }

        /// <summary>Reads the data that ToJSON wrote; the two version numbers are not checked.</summary>
        public static CommonObject FromBase64String(int archive3dm, int opennurbs, string base64Data)
            => Archive.Decode(base64Data);

        public static CommonObject FromJSON(Dictionary<string, string> jsonDictionary)
            => Archive.Decode(jsonDictionary["data"]);

        internal void ReadUserStrings(BinaryReader r)
        {
            var n = r.ReadInt32();
            for (int i = 0; i < n; i++) userStrings[r.ReadString()] = r.ReadString();
        }

        internal void WriteUserStrings(BinaryWriter w, bool withUserData)
        {
            if (!withUserData) { w.Write(0); return; }
            w.Write(userStrings.Count);
            foreach (string k in userStrings.AllKeys)
            {
                w.Write(k);
                w.Write(userStrings[k]);
            }
        }
    }

    internal static class Archive
    {
        public const int Version3dm = 8;
        public const int OpenNurbsVersion = -1910736147;

        public static string Encode(CommonObject o, bool withUserData)
        {
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms))
            {
                w.Write(o.GetType().Name);
                o.WriteData(w);
                o.WriteUserStrings(w, withUserData);
                w.Flush();
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static CommonObject Decode(string base64)
        {
            using (var r = new BinaryReader(new MemoryStream(Convert.FromBase64String(base64))))
            {
                CommonObject o;
                var kind = r.ReadString();
                switch (kind)
                {
                    case nameof(NurbsCurve): o = new NurbsCurve(Curve.ReadVertices(r)); break;
                    case nameof(InstanceReferenceGeometry): o = new InstanceReferenceGeometry(new Guid(r.ReadBytes(16)), ReadTransform(r)); break;
                    // Only the two type names above can be decoded; any other name throws
                    // NotSupportedException, whereas RhinoCommon reads every archived geometry
                    // type.
                    default: throw new NotSupportedException("Unknown archived type " + kind);
                }
                o.ReadUserStrings(r);
                return o;
            }
        }

        public static void Write(BinaryWriter w, Point3d p) { w.Write(p.X); w.Write(p.Y); w.Write(p.Z); }
        public static Point3d ReadPoint(BinaryReader r) => new Point3d(r.ReadDouble(), r.ReadDouble(), r.ReadDouble());

        public static void Write(BinaryWriter w, Transform t)
        {
            foreach (var v in t.ToArray()) w.Write(v);
        }

        public static Transform ReadTransform(BinaryReader r)
        {
            return Transform.FromArray(Enumerable.Range(0, 16).Select(i => r.ReadDouble()).ToArray());
        }
    }
}
