/*
 * Wraps a kernel Frame as Grasshopper goo. It stores a frame as four integers and can turn a frame
 * into a rectangle. It builds frames from text, from rectangles, from boxes, from a prototype's
 * boundary box and from units. Geometric sources are first reduced to their bounding box and then
 * converted with ToFrame.
 */
using System;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Alpha_Build.Params
{
    public class GH_Frame : Grasshopper.Kernel.Types.GH_Goo<Kernel.Primitive.Frames.Frame>
    {
        public GH_Frame()
        {
            this.Value = null;
        }
        public GH_Frame(Kernel.Primitive.Frames.Frame x)
        {
            this.Value = x;
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                // The four values are passed in the order Write stores them: location X, location
                // Y, then X and Y. Any read failure is swallowed and leaves Value unchanged before
                // the base read runs.
                Value = new Frame(reader.GetInt32("val", 0), reader.GetInt32("val", 1), reader.GetInt32("val", 2),
                    reader.GetInt32("val", 3));
            }
            catch (Exception e) { }

            return base.Read(reader);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Writing fails for an empty frame, so nothing is stored.
            if (Value == null) return false;
            var ints = new int[] { Value.Location.X, Value.Location.Y, Value.X, Value.Y };
            for (int i = 0; i < ints.Length; i++)
            {
                writer.SetInt32("val", i, ints[i]);
            }
            return true;
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(Frame)))
            {
                target = (Q)(object)this.Value;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_Rectangle)))
            {
                // Depends on ToRectangle of the wrapped frame.
                target = (Q)(object)new GH_Rectangle(this.Value.ToRectangle());
                return true;
            }

            return base.CastTo<Q>(ref target);
        }

        public override bool CastFrom(object source)
        {
            if (source is Frame x)
            {
                this.Value = x;
                return true;
            }
            else if (source is string str)
            {
                // The cast succeeds only when Frame.Parse yields a non-null frame.
                Value = Frame.Parse(str);
                return Value != null;
            }
            else if (source is GH_String strx)
            {
                Value = Frame.Parse(strx.Value);
                return Value != null;
            }
            else if (source is Rectangle3d rec)
            {
                // BoundingBox is world-aligned, so a rotated rectangle becomes the frame of its
                // axis-aligned bounds.
                Value = rec.BoundingBox.ToFrame();
                return true;
            }
            else if (source is GH_Rectangle rec2)
            {
                Value = rec2.Value.BoundingBox.ToFrame();
                return true;
            }
            else if (source is GH_Box box)
            {
                Value = box.Value.BoundingBox.ToFrame();
                return true;
            }
            else if (source is GH_Prototype prot)
            {
                Value = prot.Value.BoundaryBox.ToFrame();
                return true;
            }
            else if (source is GH_Unit icell)
            {
                Value = icell.Value.GetFrame();

                return true;
            }

            return base.CastFrom(source);
        }

        public override IGH_Goo Duplicate()
        {
            // The clone is shallow and shares the same Frame object.
            return (IGH_Goo)this.MemberwiseClone();
        }

        public override string ToString()
        {
            return (Value?.ToString() ?? "Null Frame");
        }

        public override bool IsValid => true;
        public override string TypeName => "Frame";
        public override string TypeDescription => "Frame";
    }
}
