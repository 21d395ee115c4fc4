/*
 * Represents one placed instance of a prototype. It holds a frame in absolute coordinates, an
 * orientation, an optional fuse that supplies its Order, and the story that owns it. LocalPosition
 * and GetFrame shift the placement by the owner's anchor, and ToSyntax uses that shifted frame as
 * the cell border. s_geo stores one Rhino object as base64 geometry data, a layer id and its user
 * strings; Realize turns it back into a PsudoObject.
 */
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Kernel.Syntax;
using Alpha_Build.Kernel.Targets;
using Alpha_Build.Kernel.Topology;
using Newtonsoft.Json.Linq;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alpha_Build.Kernel.Arrangement;

public class Instance_Unit : IComparable<Instance_Unit>
{
	public          int       Id { get; set; }
	public Prototype          Proxy { get; }
	public          Story     Owner;
	public          QTM       Orientation { get; }
	public          AnchorFuse Fuse   { get; set; }
	public          Frame     Bound { get; }
	public          int     Order => Fuse?.Order ?? 0;
	public          Point3d Center => Proxy.CenterFor(Orientation, InsertationNode);
	public          XY      Anchor => Bound.GetPin(Orientation);
	public          XY      InsertationNode => Bound.Location;

	/// <summary>
	/// Works on a duplicate, so Bound keeps absolute coordinates. Without an owner, the result is
	/// the absolute insertion point.
	/// </summary>
	public XY LocalPosition
	{
		get
		{
			var v = InsertationNode.Duplicate();
			if (Owner is not null)
				v.Translate(-Owner.Anchor);
			return v;
		}
	}


	/// <summary>
	/// Subtracts the owner's anchor from the frame's location, giving a story-relative frame.
	/// </summary>
	public Frame GetFrame()
	{
		var dupe = Bound.Duplicate();
		if (Owner is not null)
			dupe.Location.Translate(-Owner.Anchor);
		return dupe;
	}


	public Edge this[QM index] => Edges[index];
	public QuadCorner Corners => Orientation.Corners(Bound);

	public Edge[] Edges { get; }

	public QuadCorner Vertices => Corners.Cycled(Orientation);


	public Instance_Unit(int id, Prototype refcell, Frame frame, QTM orientation)
	{
		Proxy = refcell;
		Orientation = orientation;
		Id = id;
		// One Edge per QM value, each pointing back at this unit, so this[QM] can index them.
		Edges = QM.Collection.Select(i => new Edge(this, i)).ToArray();
		Bound = frame.Duplicate();
	}

	/// <summary>
	/// Subtracts the prototype size, transposed for the orientation, from the insertion point to
	/// get the zero point for the constructor below. Note that its argument order differs from this
	/// method's.
	/// </summary>
	public static Instance_Unit FromBlock(int id, Prototype refcell, XY insertation, QTM orientation) =>
		new Instance_Unit(
			id,
			insertation - orientation.Transpose(refcell.Size),
			orientation,
			refcell
		);

	public Instance_Unit(int id, XY zeroPoint, QTM orientation, Prototype refcell)
	{
		Proxy = refcell;
		Orientation = orientation;
		Id = id;
		Edges = QM.Collection.Select(i => new Edge(this, i)).ToArray();

		Bound = refcell.GenerateInstanceFrame(orientation, zeroPoint);
	}

	/// <summary>
	/// Edges and Bound stay null, so members that read them, such as Anchor or Center, fail on this
	/// instance.
	/// </summary>
	public Instance_Unit()
	{
		Proxy = null;
		Id = -1;
	}


	/// <summary>
	/// Uses a fresh proxy named "NaN" with the prototype's size, not one shared from a table.
	/// </summary>
	public SyntaxCell ToSyntax() =>
		new SyntaxCell(new SyntaxProxy(Proxy.Size, "NaN"), Orientation, Fuse?.ToSyntax())
		{
			Border = GetFrame()
		};

	/// <summary>
	/// The dictionary must hold this unit's prototype, or the lookup throws KeyNotFoundException.
	/// </summary>
	public SyntaxCell ToSyntax(Dictionary<Prototype, SyntaxProxy> dic) =>
		new SyntaxCell(dic[Proxy], Orientation, Fuse?.ToSyntax())
		{
			Border = GetFrame()
		};


	public override string ToString() => $"#{Id:00}  {Orientation} [{Proxy}]";

	/// <summary>
	/// Units without a fuse come first, ordered by Id alone; units with fuses are ordered by fuse,
	/// and ties fall back to Id.
	/// </summary>
	public int CompareTo(Instance_Unit other)
	{
		if (ReferenceEquals(this, other)) return 0;
		if (other is null) return 1;
		if (Fuse is null || other.Fuse is null) return (Fuse is null) == (other.Fuse is null) ? Id.CompareTo(other.Id) : Fuse is null ? -1 : 1;
		var v = Fuse.CompareTo(other.Fuse);
		return v == 0 ? Id.CompareTo(other.Id) : v;
	}

	public Transform GetTransform() =>
		XFromAdapter.ToTransForm(Orientation, Bound, Owner);

	public BoundingBox GetBoundingBox() =>
		Proxy.GetBoundingBox(GetTransform());

	public string Tag => $"{Proxy}\n[{Order}] {Orientation}";
}

public class JsonConverter<T>
{
}

public class s_geo
{
	public string              geo;
	public int                 la;
	public Dictionary<string, string> data;

	/// <summary>
	/// Geometry is written without user data; the object's user strings are kept separately in
	/// data.
	/// </summary>
	public static SerializationOptions sp = new SerializationOptions
		{ WriteUserData = false};

	public          s_geo()
	{
	}

	public          s_geo(Rhino.DocObjects.RhinoObject a, LayerManager layerManager)
	{
		var g = a.Geometry;

		// Only the "data" field of the geometry JSON is kept, and Realize decodes it again.
		geo = JObject.Parse(g.ToJSON(sp)).Value<string>("data");
		la = layerManager.GetLayerID(a.Attributes);
		var mdic = a.Attributes.GetUserStrings();
		// Copies every user string key with its value.
		data = mdic.AllKeys.ToDictionary(i => i, i => mdic[i]);
	}

	public PsudoObject Realize(int archive, int opennurbs, LayerManager lm) =>
		new(
			CommonObject.FromBase64String(archive, opennurbs, geo),
			la,
			data,
			lm
		);
}
