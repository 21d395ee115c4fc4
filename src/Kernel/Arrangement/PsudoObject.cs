/*
 * Holds a restored object: geometry cast from the decoded object, and attributes rebuilt from the
 * layer id and user strings. For block references, Ref holds the definition name from the a_ref
 * tag.
 */
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Runtime;
using System.Collections.Generic;

namespace Alpha_Build.Kernel.Arrangement
{
	public class PsudoObject
	{
		public GeometryBase  Geo;
		public readonly ObjectAttributes Att;
		public readonly string           Ref;

		public PsudoObject(CommonObject geo, int layer, Dictionary<string, string> data, LayerManager lm)
		{
			Geo = (GeometryBase)geo;

			Att                 = lm.GetAttribute(layer, data);
			if (geo is InstanceReferenceGeometry)
				Ref = Att.GetUserString("a_ref");
		}
	}
}
