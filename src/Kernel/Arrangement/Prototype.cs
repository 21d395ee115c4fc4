/*
 * Wraps a block instance definition as a placeable prototype: it caches the definition's bounding
 * box and its grid-sized frame, records a bottom-centre point, and places that box or frame for a
 * chosen orientation and zero point. Size can be written into the definition's user dictionary as
 * whole and demodularized values and read back later. Prototypes sort by definition name, ordinal.
 */
using System;
using Rhino.DocObjects;
using Rhino.Geometry;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;

namespace Alpha_Build.Kernel.Arrangement
{
    public class Prototype :  IComparable<Prototype>
    {
        public PrototypeMetaData Metadata { get;  }

        public BoundingBox GetBoundingBox()
        {
            // Only this method assigns BoundaryBox and Size, so the Center, frame and
            // transformed-box members read whatever box it last computed.
            BoundaryBox = Def.GetObjects().GetBoundingBox(true);
            Size = BoundaryBox.ToFrame();
            return BoundaryBox;
        }

        public Prototype(InstanceDefinition def)
        {
            Def = def;
            Metadata = new PrototypeMetaData(Def.Name);
            AlphaManager.Validate(this);
            // Center depends on BoundaryBox already holding a box after Validate; parameters (0.5,
            // 0.5, 0) give the middle in X and Y at the box's lowest Z.
            Center = BoundaryBox.PointAt(0.5, 0.5, 0);
        }

        public EncodedPrototype Encode()
        {
            return EncodedPrototype.Encode(Def, null, null);
        }
        #region Properties

        public InstanceDefinition Def { get; }
        public Alpha_Build.Kernel.Primitive.Frames.PrimeXY Size { get; private set; }
        public Point3d Center { get; }
        public BoundingBox BoundaryBox { get; private set; }
        public Guid ID { get { return Def.Id; } }
        #endregion
        #region LocalMethods
        public void PushSize()
        {
            // The whole-unit size goes under "size" and the demodularized one under "sizeF";
            // FechSize reads back only "size".
            Def.UserDictionary.Set("size",new System.Drawing.Size(Size.X,Size.Y));
            Def.UserDictionary.Set("sizeF", new System.Drawing.SizeF(Size.X.DemodularizeF(), Size.Y.DemodularizeF()));
        }

        public Alpha_Build.Kernel.Primitive.Frames.PrimeXY FechSize()
        {

            // Assumes PushSize has already stored a System.Drawing.Size under this key.
            var size = (System.Drawing.Size)Def.UserDictionary["size"];
            return new PrimeXY(size.Width, size.Height);
        }

        private bool ISAlphaBlock
        {
            get
            {
                // True only when the flag entry exists and holds true; a missing or false entry
                // both give false.
                return Def.UserDictionary.TryGetBool(Alpha_Build.Params.Termin.Alpha_Valid.ToString(), out var hasMeta) && hasMeta; }

        }

        public string Name => AlphaManager.PrototypeName(Def);

        public Point3d CenterFor(QTM orient, XY zeroPoint)
        {
            // Odd orientations swap X and Y of the centre before offsetting, e.g. centre (3,1),
            // zero point (10,20), odd gives (11,23,0).
            return (orient.IsOdd ? new Point3d(Center.Y, Center.X, 0) : Center) + zeroPoint.ToVector();
        }

        public BoundingBox GetBoundingBox(Transform xform)
        {
            // BoundingBox is a struct, so transforming this local copy leaves BoundaryBox
            // unchanged.
            var bbox = BoundaryBox;
            bbox.Transform(xform);
            return bbox;
        }

        public Frame GetPrototypeFrame()
        {
            return BoundaryBox.ToFrame();
        }

        public Frame GenerateInstanceFrame(QTM orientation, XY zeropoint)
        {
            var frame = GetPrototypeFrame();
            frame.Location.Set(zeropoint);
            // An odd orientation turns the prototype a quarter turn, so the frame's dimensions are
            // swapped.
            if (orientation.IsOdd)
                frame.Swap();
            return frame;
        }

        public override string ToString()
        {
            return Metadata.ToString();
        }

        #endregion

        public int CompareTo(Prototype other)
        {
            if (ReferenceEquals(this, other)) return 0;
            // A null argument sorts before any prototype.
            if (other is null) return 1;
            return string.Compare(Def.Name, other.Def.Name, StringComparison.Ordinal);
        }
    }
}
