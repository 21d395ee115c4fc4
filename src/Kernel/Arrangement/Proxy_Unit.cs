/*
 * Wraps a block definition as a prototype with a cleaned name, a cached bounding box, a modular
 * size and a center. The constructor hands the unit to ProxyServer.Validate, which scales it,
 * renames it and stores the size in the definition's user dictionary, filling the cached box and
 * size through GetBoundingBox. Helpers place the box or center at a zero point and swap X and Y
 * for odd orientations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Params;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Alpha_Build.Kernel.Arrangement
{////////////////////////////////////////////////////////
//────────────────────────────────────FIELDS

	public class Proxy_Unit:IComparable<Proxy_Unit>
	{
		public ProxyMetaData Metadata  { get ; }

		public BoundingBox GetBoundingBox()
			{
			// Refreshes the cached BoundaryBox and Size from the definition's objects on each
			// call.
			BoundaryBox = Def.GetObjects().GetBoundingBox(true);
			Size    = AlphaExtend.ToFrame(BoundaryBox);
			return BoundaryBox;
			}
		//←←←←←←FIELDS
	
		//————————————————————————————————METHODS
		/// <summary>
		/// loads the instance and sets it native properties
		/// </summary>
		/// <param name="def"></param>
		#region    INITIALISATION
		public Proxy_Unit(InstanceDefinition def)
			{
				Def = def;
				Metadata = new ProxyMetaData(Def.Name);
				ProxyServer.Validate(this);
				// Must follow Validate, because BoundaryBox stays empty until FIT fills it. The
				// point lies in the middle of the box in X and Y, at its minimum Z.
				Center   = BoundaryBox.PointAt(0.5, 0.5, 0);
			}
		public EncodedProxy AddThisTo(List<EncodedProxy> a)
			{
			EncodedProxy son    = EncodedProxy.Encode(Def, a);
			// Encode adds only nested definitions, so this one is appended here and ends up last
			// in the list.
			a.Add(son);
			return son ;
			}
		#endregion    
		public InstanceDefinition Def           { get; }
		public PrimeXY            Size          { get; private set; }
		public Point3d            Center        { get; }
		public BoundingBox        BoundaryBox   { get; private set; }
		public Guid               ID            => Def.Id;
		public void               PushSize()
			{
			Def.UserDictionary.Set("size", new System.Drawing.Size{Width = Size.X, Height = Size.Y});
			Def.UserDictionary.Set("sizeF", new System.Drawing.SizeF{Width = Size.X.DemodularizeF(), Height = Size.Y.DemodularizeF()});
			}
		public PrimeXY FechSize()
			{
			Size s = (Def.UserDictionary["size"] as Size?).Value;
			return new PrimeXY(s.Width, s.Height);
			}
		bool                      ISAlphaBlock  => Def.UserDictionary.TryGetBool(Termin.Alpha_Valid.ToString(), out bool b) && b ;
		public string Name => ProxyServer.ProxyName(Def);
		
		public Point3d CenterFor(QTM orient, XY zeroPoint) 
			{
			// Odd orientations swap X and Y before the offset is added. For example, center (2,5)
			// with zero point (10,0) gives (15,2).
			return ((orient.IsOdd ? new Point3d(Center.Y, Center.X, 0):  Center) +  zeroPoint.ToVector());
			}
		public BoundingBox GetBoundingBox(Transform xform)
			{
			BoundingBox R = BoundaryBox;
			R.Transform(xform);
			return R;
			}
		public Frame GetProxyFrame() => BoundaryBox.ToFrame();
		public Frame GenerateInstanceFrame(QTM orientation, XY zeropoint)
			{
			Frame frame = GetProxyFrame();
			frame.Location.Set(zeropoint);
			if(orientation.IsOdd)
				frame.Swap();
			return frame;
			}

		public override string ToString() => Metadata.ToString() ;
		public int CompareTo(Proxy_Unit other)
			{
			if (this == other) return 0;
			if (other == null) return 1;
			return String.Compare(Def.Name, other.Def.Name, StringComparison.Ordinal);
			}
	}
////////////////////////////////////////////////////////
}
