/*
 * Holds a block definition in a JSON-ready form: its name, the archive3dm and opennurbs numbers
 * from Rhino's JSON of it, and one otm per object. realObjects rebuilds the objects with those
 * numbers. Encode walks the objects, encodes each nested definition into the shared list, and tags
 * the referencing object with an a_ref user string naming it.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;

namespace Alpha_Build.Kernel.Arrangement
{
////////////////////////////////////////////////////////

	public class EncodedProxy
	{
		public string name;
		public int    archive;
		public int    opennurbs;
		public List<otm> objects = new List<otm>() ;
		public EncodedProxy()
		{
		}
		public override string ToString() => JsonConvert.SerializeObject(this);
		public PsudoObject[] realObjects() => objects.Select(i => i.Realize(archive, opennurbs)).ToArray();
		public static SerializationOptions sp = new SerializationOptions { WriteUserData = true };
		
		private EncodedProxy(InstanceDefinition def)
		{
			name = def.Name;
			var json = JObject.Parse(def.ToJSON(sp));
			archive   = json.Value<int>("archive3dm");
			opennurbs = json.Value<int>("opennurbs");
		}
		public static EncodedProxy Encode(InstanceDefinition def, List<EncodedProxy> pank)
		{
			EncodedProxy R = new EncodedProxy(def);
			foreach(RhinoObject o in def.GetObjects())
				{
				InstanceObject io = o as InstanceObject; 
				if(io != null)
					{
						InstanceDefinition idef = io.InstanceDefinition;
						// The name is the duplicate test, so each nested definition is encoded
						// only once. If A holds B and B holds C, the list gets C, then B, and
						// never A itself.
						if(pank.All(i => i.name != idef.Name))
							pank.Add(Encode(idef, pank));
					o   .Attributes.SetUserString("a_ref", io.InstanceDefinition.Name);
					}
				R.objects.Add(new otm(o)) ;
				}
		return R ;
		}
		//------------------------------------------------------------------------------
		
	}
////////////////////////////////////////////////////////
}
