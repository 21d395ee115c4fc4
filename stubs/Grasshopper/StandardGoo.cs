// Stand-in for Grasshopper (the host that loads the plug-in): the standard goo types and GH_Convert.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public class GH_String : GH_Goo<string>
    {
        public GH_String() { }
        public GH_String(string text) : base(text) { }
        public override bool IsValid => m_value != null;
        public override string TypeName => "Text";
        public override string TypeDescription => "A text string";
        public override IGH_Goo Duplicate() => new GH_String(m_value);
        public override string ToString() => m_value ?? "";

        /// <summary>Any value or goo becomes its text; numbers in the invariant culture.</summary>
        public override bool CastFrom(object source)
        {
            if (source is IGH_Goo goo)
            {
                var value = goo.ScriptVariable();
                source = value is IConvertible || value is Guid ? value : goo.ToString();
            }
            if (source == null) return false;
            m_value = source is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : source.ToString();
            return true;
        }
    }

    public class GH_Integer : GH_Goo<int>
    {
        public GH_Integer() { }
        public GH_Integer(int number) : base(number) { }
        public override bool IsValid => true;
        public override string TypeName => "Integer";
        public override string TypeDescription => "A 32-bit integer";
        public override IGH_Goo Duplicate() => new GH_Integer(m_value);
        public override string ToString() => m_value.ToString(CultureInfo.InvariantCulture);

        public override bool CastFrom(object source)
        {
            if (!GH_Convert.ToDouble(source, out var d) || double.IsNaN(d) || Math.Abs(d) > int.MaxValue) return false;
            m_value = (int)Math.Round(d);
            return true;
        }
    }

    public class GH_Number : GH_Goo<double>
    {
        public GH_Number() { }
        public GH_Number(double number) : base(number) { }
        public override bool IsValid => !double.IsNaN(m_value);
        public override string TypeName => "Number";
        public override string TypeDescription => "A double precision number";
        public override IGH_Goo Duplicate() => new GH_Number(m_value);
        public override string ToString() => m_value.ToString(CultureInfo.InvariantCulture);

        public override bool CastFrom(object source)
        {
            if (!GH_Convert.ToDouble(source, out var d)) return false;
            m_value = d;
            return true;
        }
    }

    public class GH_Boolean : GH_Goo<bool>
    {
        public GH_Boolean() { }
        public GH_Boolean(bool value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Boolean";
        public override string TypeDescription => "A boolean value";
        public override IGH_Goo Duplicate() => new GH_Boolean(m_value);
        public override string ToString() => m_value ? "True" : "False";

        public override bool CastFrom(object source)
        {
            if (source is IGH_Goo goo) source = goo.ScriptVariable();
            if (source is bool b) { m_value = b; return true; }
            if (source is string s && bool.TryParse(s.Trim(), out b)) { m_value = b; return true; }
            if (!GH_Convert.ToDouble(source, out var d)) return false;
            m_value = d != 0;
            return true;
        }
    }

    public class GH_Guid : GH_Goo<Guid>
    {
        public GH_Guid() { }
        public GH_Guid(Guid id) : base(id) { }
        public override bool IsValid => true;
        public override string TypeName => "Guid";
        public override string TypeDescription => "A globally unique identifier";
        public override IGH_Goo Duplicate() => new GH_Guid(m_value);
        public override string ToString() => m_value.ToString();

        public override bool CastFrom(object source)
        {
            if (source is IGH_Goo goo) source = goo.ScriptVariable();
            if (source is Guid id) { m_value = id; return true; }
            if (source is string s && Guid.TryParse(s.Trim(), out id)) { m_value = id; return true; }
            return false;
        }
    }

    public class GH_Point : GH_GeometricGoo<Point3d>
    {
        public GH_Point() { }
        public GH_Point(Point3d point) : base(point) { }
        public override bool IsValid => true;
        public override string TypeName => "Point";
        public override string TypeDescription => "A 3D point";
        public override IGH_Goo Duplicate() => new GH_Point(m_value);
        public override string ToString() => m_value.ToString();
        public override BoundingBox Boundingbox => new BoundingBox(m_value, m_value);
        public override BoundingBox GetBoundingBox(Transform xform) => ((GH_Point)Transform(xform)).Boundingbox;
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Point(m_value);
        public override IGH_GeometricGoo Transform(Transform xform) => new GH_Point(xform * m_value);
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => new GH_Point(xmorph.MorphPoint(m_value));

        public override bool CastFrom(object source)
        {
            if (source is IGH_Goo goo) source = goo.ScriptVariable();
            if (source is Vector3d v) { m_value = new Point3d(v.X, v.Y, v.Z); return true; }
            return base.CastFrom(source);
        }
    }

    public class GH_Vector : GH_Goo<Vector3d>
    {
        public GH_Vector() { }
        public GH_Vector(Vector3d vector) : base(vector) { }
        public override bool IsValid => true;
        public override string TypeName => "Vector";
        public override string TypeDescription => "A 3D vector";
        public override IGH_Goo Duplicate() => new GH_Vector(m_value);
        public override string ToString() => m_value.ToString();

        public override bool CastFrom(object source)
        {
            if (source is IGH_Goo goo) source = goo.ScriptVariable();
            if (source is Point3d p) { m_value = new Vector3d(p.X, p.Y, p.Z); return true; }
            return base.CastFrom(source);
        }
    }

    /// <summary>
    /// Grasshopper's plane goo is geometric goo that can be transformed and previewed. This one is
    /// plain goo, so GH_Convert.ToGeometricGoo gives null for a Plane.
    /// </summary>
    public class GH_Plane : GH_Goo<Plane>
    {
        public GH_Plane() { }
        public GH_Plane(Plane plane) : base(plane) { }
        public override bool IsValid => true;
        public override string TypeName => "Plane";
        public override string TypeDescription => "A plane";
        public override IGH_Goo Duplicate() => new GH_Plane(m_value);
        public override string ToString() => m_value.ToString();
    }

    public class GH_Box : GH_GeometricGoo<Box>
    {
        public GH_Box() { }
        public GH_Box(Box box) : base(box) { }
        public override bool IsValid => true;
        public override string TypeName => "Box";
        public override string TypeDescription => "A box";
        public override IGH_Goo Duplicate() => new GH_Box(m_value);
        public override string ToString() => m_value.ToString();
        public override BoundingBox Boundingbox => m_value.BoundingBox;
        public override BoundingBox GetBoundingBox(Transform xform) => ((GH_Box)Transform(xform)).Boundingbox;
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Box(m_value);
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => null;

        public override IGH_GeometricGoo Transform(Transform xform)
        {
            var box = m_value;
            box.Transform(xform);
            return new GH_Box(box);
        }

        public override bool CastFrom(object source)
        {
            if (source is IGH_Goo goo) source = goo.ScriptVariable();
            if (source is BoundingBox bb) { m_value = new Box(bb); return true; }
            return base.CastFrom(source);
        }
    }

    /// <summary>
    /// Plain goo here, unlike Grasshopper's geometric rectangle goo, so GH_Convert.ToGeometricGoo
    /// gives null for a Rectangle3d.
    /// </summary>
    public class GH_Rectangle : GH_Goo<Rectangle3d>
    {
        public GH_Rectangle() { }
        public GH_Rectangle(Rectangle3d rectangle) : base(rectangle) { }
        public override bool IsValid => true;
        public override string TypeName => "Rectangle";
        public override string TypeDescription => "A rectangle";
        public override IGH_Goo Duplicate() => new GH_Rectangle(m_value);
        public override string ToString() => m_value.ToString();
    }

    public class GH_Transform : GH_Goo<Transform>
    {
        public GH_Transform() { }
        public GH_Transform(Transform transform) : base(transform) { }
        public override bool IsValid => true;
        public override string TypeName => "Transform";
        public override string TypeDescription => "A transformation matrix";
        public override IGH_Goo Duplicate() => new GH_Transform(m_value);
        public override string ToString() => m_value.ToString();
    }

    /// <summary>
    /// Plain goo here too, where Grasshopper's line goo is geometric, so GH_Convert.ToGeometricGoo
    /// gives null for a Line.
    /// </summary>
    public class GH_Line : GH_Goo<Line>
    {
        public GH_Line() { }
        public GH_Line(Line line) : base(line) { }
        public override bool IsValid => true;
        public override string TypeName => "Line";
        public override string TypeDescription => "A line segment";
        public override IGH_Goo Duplicate() => new GH_Line(m_value);
        public override string ToString() => m_value.ToString();
    }

    /// <summary>Carries any object that has no goo type of its own.</summary>
    public class GH_ObjectWrapper : GH_Goo<object>
    {
        public GH_ObjectWrapper() { }
        public GH_ObjectWrapper(object value) : base(value) { }
        public override bool IsValid => m_value != null;
        public override string TypeName => m_value?.GetType().Name ?? "Null";
        public override string TypeDescription => "A wrapped " + TypeName;
        public override IGH_Goo Duplicate() => new GH_ObjectWrapper(m_value);
        public override string ToString() => m_value?.ToString() ?? "Null";

        public override bool CastFrom(object source)
        {
            m_value = source is IGH_Goo goo ? goo.ScriptVariable() : source;
            return true;
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (m_value is IGH_Goo goo) return goo.CastTo(ref target);
            return base.CastTo(ref target);
        }
    }

    /// <summary>Any Rhino geometry object as geometric goo.</summary>
    public class GH_GeometricGooWrapper : GH_GeometricGoo<GeometryBase>
    {
        public GH_GeometricGooWrapper() { }
        public GH_GeometricGooWrapper(GeometryBase geometry) : base(geometry) { }
        public override bool IsValid => m_value != null;
        public override string TypeName => m_value?.GetType().Name ?? "Geometry";
        public override string TypeDescription => "Rhino geometry";
        public override IGH_Goo Duplicate() => DuplicateGeometry();
        public override string ToString() => m_value == null ? "Null geometry" : TypeName;
        public override BoundingBox Boundingbox => m_value.GetBoundingBox(true);
        public override BoundingBox GetBoundingBox(Transform xform) => m_value.GetBoundingBox(xform);
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_GeometricGooWrapper(m_value?.Duplicate());

        public override IGH_GeometricGoo Transform(Transform xform)
        {
            var geometry = m_value.Duplicate();
            geometry.Transform(xform);
            return new GH_GeometricGooWrapper(geometry);
        }

        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => null;
    }

    public class GH_GeometryGroup : GH_GeometricGoo<List<IGH_GeometricGoo>>
    {
        public GH_GeometryGroup() : base(new List<IGH_GeometricGoo>()) { }
        public List<IGH_GeometricGoo> Objects => m_value;
        public override bool IsValid => m_value.Count > 0;
        public override string TypeName => "Group";
        public override string TypeDescription => "A group of geometry";
        public override IGH_Goo Duplicate() => DuplicateGeometry();
        public override string ToString() => $"Group ({m_value.Count} objects)";

        public override BoundingBox Boundingbox => Union(m_value.Select(o => o.Boundingbox));
        public override BoundingBox GetBoundingBox(Transform xform) => Union(m_value.Select(o => o.GetBoundingBox(xform)));
        public override IGH_GeometricGoo DuplicateGeometry() => Group(m_value.Select(o => o.DuplicateGeometry()));
        public override IGH_GeometricGoo Transform(Transform xform) => Group(m_value.Select(o => o.Transform(xform)));
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => Group(m_value.Select(o => o.Morph(xmorph)).Where(o => o != null));

        static GH_GeometryGroup Group(IEnumerable<IGH_GeometricGoo> objects)
        {
            var group = new GH_GeometryGroup();
            group.Objects.AddRange(objects);
            return group;
        }

        static BoundingBox Union(IEnumerable<BoundingBox> boxes)
        {
            var box = BoundingBox.Empty;
            foreach (var b in boxes) box.Union(b);
            return box;
        }
    }
}

namespace Grasshopper.Kernel
{
    public static class GH_Convert
    {
        static readonly Dictionary<Type, Type> StandardGoo = new Dictionary<Type, Type>
        {
            [typeof(string)] = typeof(GH_String), [typeof(int)] = typeof(GH_Integer),
            [typeof(double)] = typeof(GH_Number), [typeof(bool)] = typeof(GH_Boolean),
            [typeof(Guid)] = typeof(GH_Guid), [typeof(Point3d)] = typeof(GH_Point),
            [typeof(Vector3d)] = typeof(GH_Vector), [typeof(Plane)] = typeof(GH_Plane),
            [typeof(Box)] = typeof(GH_Box), [typeof(Rectangle3d)] = typeof(GH_Rectangle),
            [typeof(Transform)] = typeof(GH_Transform), [typeof(Line)] = typeof(GH_Line),
        };

        /// <summary>A goo as is; a value of a standard type in its goo; geometry as geometric goo; anything else wrapped.</summary>
        public static IGH_Goo ToGoo(object data)
        {
            if (data == null) return null;
            if (data is IGH_Goo goo) return goo;
            if (StandardGoo.TryGetValue(data.GetType(), out var type)) return CastFrom(type, data);
            // Grasshopper turns each kind of geometry into its own goo type, such as a curve into
            // GH_Curve and a mesh into GH_Mesh. Here every GeometryBase that reaches this line
            // becomes a GH_GeometricGooWrapper instead.
            if (data is GeometryBase geometry) return new GH_GeometricGooWrapper(geometry);
            return new GH_ObjectWrapper(data);
        }

        /// <summary>The data as geometric goo (see ToGoo); null when it is no geometry.</summary>
        public static IGH_GeometricGoo ToGeometricGoo(object data) => ToGoo(data) as IGH_GeometricGoo;

        internal static bool ToDouble(object source, out double d)
        {
            d = 0;
            if (source is IGH_Goo goo) source = goo.ScriptVariable();
            switch (source)
            {
                case bool b: d = b ? 1 : 0; return true;
                case string s: return double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
                case IConvertible c when !(source is char) && !(source is DateTime):
                    try { d = c.ToDouble(CultureInfo.InvariantCulture); return true; } catch { return false; }
            }
            return false;
        }

        static IGH_Goo CastFrom(Type gooType, object data)
        {
            var ctor = gooType.GetConstructor(Type.EmptyTypes);
            if (ctor == null) return null;
            try
            {
                var goo = (IGH_Goo)ctor.Invoke(null);
                return goo.CastFrom(data) ? goo : null;
            }
            catch (Exception) { return null; }
        }

        static bool CastTo<T>(IGH_Goo goo, out T result)
        {
            result = default;
            try
            {
                T target = default;
                if (!goo.CastTo(ref target) || target == null) return false;
                result = target;
                return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// The host's conversion of data to T: the data itself when it is a T; else the goo's CastTo;
        /// for a goo T, a new T's CastFrom of the data, then of the goo's script value (an abstract goo
        /// T takes ToGoo); for any other T, the goo's script value, else the standard goo of T made
        /// from the data.
        /// </summary>
        internal static bool TryCast<T>(object data, out T result)
        {
            result = default;
            if (data == null) return false;
            if (data is T same) { result = same; return true; }
            var goo = data as IGH_Goo;
            if (goo != null && CastTo(goo, out result)) return true;

            var type = typeof(T);
            if (typeof(IGH_Goo).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.IsInterface)
                {
                    if (ToGoo(data) is T wrapped) { result = wrapped; return true; }
                    return false;
                }
                if (CastFrom(type, data) is T made) { result = made; return true; }
                if (goo != null && CastFrom(type, goo.ScriptVariable()) is T fromValue) { result = fromValue; return true; }
                return false;
            }

            if (goo != null && goo.ScriptVariable() is T inner) { result = inner; return true; }
            if (StandardGoo.TryGetValue(type, out var standard) && CastFrom(standard, data) is IGH_Goo middle)
                return CastTo(middle, out result);
            return false;
        }
    }
}
