/*
 * Keeps a static registry of prototypes, each cached under its definition id and under its cleaned
 * name. A lookup miss fetches the definition through the shared SingleServer and registers a new
 * unit, whose constructor fits it to modular scale, renames it and stores its size and scope. Bulk
 * calls fit every unit, or rename them all by letter and then empty both banks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Params;
using Rhino.DocObjects;
using Rhino.Geometry;
using static Alpha_Build.Kernel.SingleServer;

namespace Alpha_Build.Kernel
{
	public static class ProxyServer
	{
		public  const  string                                    Prefix   = "AlphaBuild " ;
		private static readonly Dictionary<Guid,   Proxy_Unit> IDBank   = new Dictionary<Guid,   Proxy_Unit>();
		private static readonly Dictionary<string, Proxy_Unit> NameBank = new Dictionary<string, Proxy_Unit>();
			public static SingleServer server = SingleServer.Create();

		#region  BACK-BONE
		//------------------------------------------------------------------------------Proxy Bank
		public static Proxy_Unit Of(string name) => (NameBank.ContainsKey(ProxyName(Prefix + name)) ? NameBank[ProxyName(Prefix + name)] : AddBlock(name)) ;
		public static Proxy_Unit Of(Guid   id)   => (IDBank.ContainsKey(id) ? IDBank[id] : AddBlock(id));
		 /// <summary>
		 /// On a miss the definition is fetched by the raw Prefix + name, while the bank key is
		 /// that name cleaned by ProxyName(string).
		 /// </summary>
		 static Proxy_Unit AddBlock(string name) => AddBlock(server.Definition(Prefix + name));
		 static Proxy_Unit AddBlock(Guid   g)    => AddBlock(server.Definition(g));
		/// <summary>
		/// Clears every user dictionary entry of the definition, including the stored size and
		/// scope, then drops the unit from both banks.
		/// </summary>
		public static void Exonerate(Proxy_Unit x) 
			{
			x.Def.UserDictionary.Clear();
			IDBank.  Remove(x.ID) ;
			NameBank.Remove(ProxyName(x.Def.Name));
			}
		private static Proxy_Unit AddBlock(InstanceDefinition def)
			{
			Proxy_Unit unit = new Proxy_Unit(def) ;
			IDBank  .Add(def.Id, unit);
			// The key is taken after construction, because Validate has by then renamed the
			// definition. Dictionary.Add throws if either key is already present.
			NameBank.Add(ProxyName(def.Name), unit) ;
			return unit;
			}
		public static void Reset()
			{
			IDBank  . Clear();
			NameBank. Clear();
			}
		//------------------------------------------------------------------------------Initialisation
		public static SingleServer Init()
			{
			return server = SingleServer.Create() ;
			}
		public static void AutoRenameProxies() 
			{
			List<Proxy_Unit> proxies = IDBank.Values.ToList();
			// The i-th unit takes ALPHABET[i], so ALPHABET needs at least as many entries as there
			// are units. The banks are emptied afterwards because their name keys no longer match.
			for(int i = 0 ; i < proxies.Count ; i++)
				server.RenameBlock(proxies[i].Def, ALPHABET[i], "");
			ProxyServer.Reset();
			}
		#endregion
		//------------------------------------------------------------------------------Other
		public static void FitAndLocate()
			{
			foreach(Proxy_Unit x in IDBank.Values) { FIT(x); }
			server.EnsureModularPosition(); 
			}
		public static void FitScaleAll()
			{
			foreach(Proxy_Unit x in IDBank.Values) { FIT(x); }
			server.ReDraw();
			}
		private static bool closed(double a, double b) => Math.Abs(a - b) < 0.001;
		private static bool closedOne(double a) => Math.Abs(a - 1.0) < 0.001;
	    public static void FIT(Proxy_Unit x)
			{
			Vector3d Diagonal = x.GetBoundingBox().Diagonal;
			int modularX; double scaleX = AlphaExtend.GetModularScale(Diagonal.X, out modularX);
			int modularY; double scaleY = AlphaExtend.GetModularScale(Diagonal.Y, out modularY);
			if(!closedOne(scaleX) || !closedOne(scaleY))
				{
					// The translation is applied first, moving the box minimum to the origin, and
					// then X and Y are scaled about the world origin. A box starting at (3,4)
					// therefore starts at (0,0) once scaled.
					Transform Xform = 
						Transform.Scale(Plane.WorldXY, scaleX, scaleY, 1.0)
						* Transform.Translation((Vector3d)(-x.BoundaryBox.Min));
					server.TransformBlock(x.Def, Xform);
				}
			x.Metadata.Update(x.Def.Name);
			}
		public static XY Size(Proxy_Unit x)
			{
			Vector3d Diagonal = x.BoundaryBox.Diagonal;
			return new XY(AlphaExtend.Modularize(Diagonal.X), AlphaExtend.Modularize(Diagonal.Y));
			}
		public static ProxyMetaData Validate(Proxy_Unit x)
			{
			FIT(x);
			ProxyMetaData p = new ProxyMetaData(x.Def.Name);
			server.RenameBlock(x.Def, Prefix + p.Core, string.Format("Size: [{0}]", x.Size));
			x.PushSize();
			x.Def.UserDictionary.Set(Termin.Scope .ToString(), GlobalScope);
			return p;
			}
		public static InstanceDefinition Definition(Guid id) => server.Definition(id) ;
		public static string ProxyName(InstanceDefinition def) => def.Name.Substring(Prefix.Length);
		/// <summary>
		/// Unlike the overload above, this one also turns each run of spaces or hyphens into an
		/// underscore, so "AlphaBuild Wall A" gives "Wall_A".
		/// </summary>
		public static string ProxyName(string defName)        => Regex.Replace(defName.Substring(Prefix.Length), @"[\s-]+", "_");
		public static ObjectAttributes GetAttribute(int la , Dictionary<string, string> dic)
		{
			ObjectAttributes R = new ObjectAttributes{LayerIndex = server.GetStandardLayer(la)};
			if(dic == null) return R;
			foreach(var v in dic) R.SetUserString(v.Key, v.Value) ;
		return R ;
		}
	}
	}
