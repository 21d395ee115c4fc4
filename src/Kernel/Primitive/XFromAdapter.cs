/*
 * Reduces a Rhino transform to the quarter-turn and mirror code that QTM holds, and builds Rhino
 * transforms back from a QTM. The constructor rounds the upper-left 2×2 of the matrix to integers.
 * GetHashCode packs each entry into two bits, and Compact maps the eight valid codes to a QTM and
 * throws for anything else.
 */
using System;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive.Frames;
using Math = System.Math;

namespace Alpha_Build.Kernel.Primitive
{
	public struct XFromAdapter
	{
		public readonly int M00;
		public readonly int M01;
		public readonly int M10;
		public readonly int M11;

		public XFromAdapter(Rhino.Geometry.Transform x)
		{
			M00 = (int) Math.Round(x.M00);
			M01 = (int) Math.Round(x.M01);
			M10 = (int) Math.Round(x.M10);
			M11 = (int) Math.Round(x.M11);
		}

		/// <summary>
		/// When flipped, points are mirrored across the YZ plane first, then turned about the
		/// origin by rotary quarter turns, then moved by the owner's anchor plus the frame's pin
		/// corner; a null owner adds nothing.
		/// </summary>
		public static Rhino.Geometry.Transform ToTransForm(QTM q, Frame frame, Story owner)
		{
			var storyOffset = owner?.Anchor ?? XY.Zero;
			var valOffset = frame.GetPin(q);
			var rot = Rhino.Geometry.Transform.Rotation( q.Rotary * Math.PI / 2, Rhino.Geometry.Point3d.Origin);
			var fin = Rhino.Geometry.Transform.Translation((storyOffset + valOffset).ToVector()) * rot;
			if (q.Flip) fin *= Rhino.Geometry.Transform.Mirror(Rhino.Geometry.Plane.WorldYZ);
			return fin;
		}

		public static Rhino.Geometry.Transform ToTransForm(QTM q, Rhino.Geometry.Point3d a)
		{
			var rot = Rhino.Geometry.Transform.Rotation( q.Rotary * Math.PI / 2, Rhino.Geometry.Point3d.Origin);
			var fin = Rhino.Geometry.Transform.Translation(new Rhino.Geometry.Vector3d(a)) * rot;
			if (q.Flip) fin *= Rhino.Geometry.Transform.Mirror(Rhino.Geometry.Plane.WorldYZ);
			return fin;
		}

		public static Rhino.Geometry.Transform ToTransForm(QTM q)
		{
			var rot = Rhino.Geometry.Transform.Rotation( q.Rotary * Math.PI / 2, Rhino.Geometry.Point3d.Origin);
			if (q.Flip) rot *= Rhino.Geometry.Transform.Mirror(Rhino.Geometry.Plane.WorldYZ);
			return rot;
		}

		
		/// <summary>
		/// Maps 0, 1 and -1 to 0, 1 and 2; any other entry, such as a scale of 2, becomes 3, which
		/// no Compact case contains.
		/// </summary>
		private int EntryCode(int a)
		{
			switch (a)
			{
				case 0:
					return 0;
				case 1:
					return 1;
				case -1:
					return 2;
				default:
					return 3;
			}
		}

		public override int GetHashCode() => EntryCode(M00) << 6 | EntryCode(M01) << 4 | EntryCode(M10) << 2 | EntryCode(M11);

		/// <summary>
		/// The cases invert ToTransForm(q): a quarter turn rounds to M00 = 0, M01 = -1, M10 = 1,
		/// M11 = 0, coded 00_10_01_00, giving B; mirroring it negates the first column, giving
		/// 00_10_10_00, B flipped.
		/// </summary>
		public QTM Compact
		{
			get
			{
				switch (GetHashCode())
				{	
					case 0b01_00_00_01: return new QTM(QM.A, false);
					case 0b10_00_00_10: return new QTM(QM.C, false);
					case 0b00_10_01_00: return new QTM(QM.B, false);
					case 0b00_01_10_00: return new QTM(QM.D, false);
					
					
					case 0b10_00_00_01: return new QTM(QM.A, true);
					case 0b01_00_00_10: return new QTM(QM.C, true);
					case 0b00_10_10_00: return new QTM(QM.B, true);
					case 0b00_01_01_00: return new QTM(QM.D, true);
					
					default:
						throw new Exception("The given transform is not supported by Alpha^Build");
				}
			}
		}
	}
}
