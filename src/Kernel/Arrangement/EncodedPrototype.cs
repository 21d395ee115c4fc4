/*
 * Turns a Rhino block definition into a JSON-ready form and back. Each object's geometry becomes a
 * base64 string with a layer id and its user strings. Nested block references are encoded
 * recursively into a STACK that the whole tree shares. Dependencies records every definition name
 * reachable below this one. GetPsudoObjects later rebuilds document-ready objects from the stored
 * entries. Encode needs a layer manager, passed in or taken from AlphaManager.LM; otherwise it
 * throws NoLayerException.
 */
using Alpha_Build.Components.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using System.Collections.Generic;
using System.Linq;

namespace Alpha_Build.Kernel.Arrangement;

public class BoardConvertor : JsonConverter<ApiData.S_Board>
{
	public void WriteJson(JsonWriter writer, ApiData.S_Board o, JsonSerializer serializer)
	{
		writer.WriteValue(o.name);
	}
}

public class EncodedPrototype
{
	public string name;
	public string board = "GLB";
	public List<s_geo> objects = new List<s_geo>();
	[JsonIgnore]
	public int trial;
	private EncodedPrototype Parent;
	[JsonIgnore]
	public List<EncodedPrototype> STACK;
	[JsonIgnore]
	private HashSet<string> StackNames;
	[JsonConverter(typeof(DependenciesConverter))]
	public HashSet<Def_Dependency> Dependencies = new HashSet<Def_Dependency>();

	/// <summary>
	/// A dependency that is new here is stored and then passed up to every ancestor. Depth grows by
	/// one at each level: if A holds B and B holds C, A stores B with depth 1 and C with depth 2. A
	/// name already present returns false, leaves the stored depth alone and stops the climb.
	/// </summary>
	public bool AddDependency(Def_Dependency a)
	{
		// a is a struct copy, so the increment only changes the value stored here and sent upward.
		a.depth++;
		if (!Dependencies.Add(a)) return false;
		Parent?.AddDependency(a);
		return true;
	}

	[JsonIgnore]
	public ApiData.S_Board Board = AlphaManager.ActiveBoard;

	public EncodedPrototype()
	{
	}

	public override string ToString() => JsonConvert.SerializeObject(this);

	/// <summary>
	/// Each entry is restored with the active board's archive version and the opennurbs constant
	/// below.
	/// </summary>
	public PsudoObject[] GetPsudoObjects(LayerManager lm)
	{
		return objects.Select(i => i.Realize(AlphaManager.ActiveBoard.archive,opennurbs, lm)).ToArray();
	}

	public const int opennurbs = -1910736147;

	/// <summary>
	/// Only a root creates STACK and StackNames; every child shares its parent's instances. This
	/// way each definition name is encoded at most once per tree.
	/// </summary>
	private EncodedPrototype(ModelComponent def, EncodedPrototype parent = null)
	{
		name = def.Name;
		Parent = parent;
		if (parent == null)
		{
			STACK = new List<EncodedPrototype>();
			StackNames = new HashSet<string>();
		}
		else
		{
			STACK = Parent.STACK;
			StackNames = Parent.StackNames;
		}
	}

	public static SerializationOptions StandardSerializing = new()
	{
		WriteUserData = true,
	};

	public static EncodedPrototype Encode(InstanceDefinition def, LayerManager layerManager = null, EncodedPrototype parent = null)
	{
		var encoded = new EncodedPrototype(def, parent);
		layerManager ??= AlphaManager.LM;
		if (layerManager == null)
			throw new NoLayerException();
		// A nested definition is encoded once for each tree. Later references only record the
		// dependency, with the dependencies it was encoded with, and the a_ref tag.
		var objects = def.GetObjects();
		foreach (var rhinoObject in objects)
		{
			if (rhinoObject is InstanceObject iobj)
			{
				var idef = iobj.InstanceDefinition;
				// False means this encoding already knows the name, directly or through a nested
				// definition. Nothing more is encoded, but the reference is still tagged and
				// stored.
				if (encoded.AddDependency(new Def_Dependency(idef.Name)))
				{
					if (encoded.StackNames.Add(idef.Name))
						encoded.STACK.Add(Encode(idef, layerManager, encoded));
					else
						encoded.STACK.Find(i => i.name == idef.Name).Dependencies.ToList().ForEach(i => encoded.AddDependency(i));
				}

				// The tag is set before the s_geo is built, so it travels with the copied user
				// strings. PsudoObject reads it back as Ref.
				rhinoObject.Attributes.SetUserString("a_ref", iobj.InstanceDefinition.Name);
			}

			// Every object is stored, block references included, after any nested definition has
			// been handled.
			encoded.objects.Add(new(rhinoObject, layerManager));
		}

		return encoded;
	}

	/// <summary>
	/// Equality and hash look at the name alone, so a HashSet holds each name once whatever its
	/// depth.
	/// </summary>
	public struct Def_Dependency
	{
		public string name;
		public int depth;

		public override string ToString() => $"{name}:{depth}";

		public override bool Equals(object obj)
		{
			if (obj is Def_Dependency def) return def.name == name;
			return false;
		}

		public override int GetHashCode() => name?.GetHashCode() ?? 0;

		public Def_Dependency(string name, int depth = 0)
		{
			this.name = name;
			this.depth = depth;
		}
	}


	/// <summary>
	/// Writes the set as a plain array of names, so depths are dropped. Reading it back gives each
	/// name depth 0, and duplicate names collapse into one entry.
	/// </summary>
	class DependenciesConverter : JsonConverter
	{
		public void WriteJson(JsonWriter writer, List<Def_Dependency> value,
			JsonSerializer serializer)
		{
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteStartArray();
			((HashSet<Def_Dependency>)value).ToList().ForEach(i => { writer.WriteValue(i.name); });
			writer.WriteEndArray();
		}

		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue,
			JsonSerializer serializer)
		{
			JArray jsonArray = JArray.Load(reader);
			HashSet<Def_Dependency> fields = new HashSet<Def_Dependency>();
			fields.UnionWith(
				jsonArray.Select(i => new Def_Dependency(i.ToObject<string>()))
			);
			return fields;
		}

		public override bool CanConvert(System.Type objectType)
		{
			return true;
		}
	}
}
