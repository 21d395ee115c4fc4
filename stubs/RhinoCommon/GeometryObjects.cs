// Stand-in for RhinoCommon (Rhino is a CAD host these machines lack): geometry objects (curves, block references).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Runtime;

namespace Rhino.Geometry
{
    public abstract class GeometryBase : CommonObject
    {
        public virtual ObjectType ObjectType => ObjectType.None;

        /// <summary>Changes the geometry in place.</summary>
        public abstract bool Transform(Transform xform);

        public BoundingBox GetBoundingBox(bool accurate) => GetBoundingBox(Geometry.Transform.Identity);

        /// <summary>The world box of the geometry as the transform would place it.</summary>
        public abstract BoundingBox GetBoundingBox(Transform xform);

        public virtual GeometryBase Duplicate() => (GeometryBase)Clone();
        public GeometryBase DuplicateShallow() => Duplicate();
    }

    /// <summary>A curve made of straight spans through its vertices.</summary>
    public class Curve : GeometryBase
    {
        internal Point3d[] Vertices;

        protected Curve(IEnumerable<Point3d> vertices) { Vertices = vertices.ToArray(); }

        public override ObjectType ObjectType => ObjectType.Curve;

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < Vertices.Length; i++) Vertices[i] = xform * Vertices[i];
            return true;
        }

        public override BoundingBox GetBoundingBox(Transform xform) => new BoundingBox(Vertices.Select(v => xform * v));

        public Curve DuplicateCurve() => (Curve)Duplicate();

        internal override CommonObject Clone()
        {
            var c = (Curve)base.Clone();
            c.Vertices = (Point3d[])Vertices.Clone();
            return c;
        }

        internal override void WriteData(BinaryWriter w)
        {
            w.Write(Vertices.Length);
            foreach (var p in Vertices) Archive.Write(w, p);
        }

        internal static Point3d[] ReadVertices(BinaryReader r)
            => Enumerable.Range(0, r.ReadInt32()).Select(i => Archive.ReadPoint(r)).ToArray();

        /// <summary>
        /// Gives one region holding copies of the given curves; the regions are not worked out
        /// (only GH_Story.ExteriorBoundary, which nothing calls, uses this).
        /// </summary>
        public static CurveBooleanRegions CreateBooleanRegions(IEnumerable<Curve> curves, Plane plane, IEnumerable<Point3d> points, bool combineRegions, double tolerance)
            => new CurveBooleanRegions(curves.Select(c => c.DuplicateCurve()).ToArray());
    }

    public class CurveBooleanRegions
    {
        private readonly Curve[] region;
        internal CurveBooleanRegions(Curve[] curves) { region = curves; }
        public Curve[] RegionCurves(int regionIndex) => regionIndex == 0 ? region : throw new IndexOutOfRangeException();
    }

    /// <summary>Only degree-1 (polyline) NURBS curves are made here.</summary>
    public class NurbsCurve : Curve
    {
        internal NurbsCurve(IEnumerable<Point3d> vertices) : base(vertices) { }
    }

    /// <summary>A block reference: the definition's id and the transform that places it.</summary>
    public class InstanceReferenceGeometry : GeometryBase
    {
        public InstanceReferenceGeometry(Guid instanceDefinitionId, Transform transform)
        {
            ParentIdefId = instanceDefinitionId;
            Xform = transform;
        }

        public Guid ParentIdefId { get; private set; }
        public Transform Xform { get; private set; }
        public override ObjectType ObjectType => ObjectType.InstanceReference;

        public override bool Transform(Transform xform)
        {
            Xform = xform * Xform;
            return true;
        }

        /// <summary>
        /// The box of the definition's objects (looked up in the active document) placed by Xform;
        /// an empty box when the definition is not there.
        /// </summary>
        public override BoundingBox GetBoundingBox(Transform xform)
        {
            var box = BoundingBox.Empty;
            var def = RhinoDoc.ActiveDoc?.InstanceDefinitions.FindId(ParentIdefId);
            if (def == null) return box;
            var full = xform * Xform;
            foreach (var o in def.GetObjects())
                box.Union(o.Geometry.GetBoundingBox(full));
            return box;
        }

        internal override void WriteData(BinaryWriter w)
        {
            w.Write(ParentIdefId.ToByteArray());
            Archive.Write(w, Xform);
        }
    }

    /// <summary>Maps points of space to other points.</summary>
    public abstract class SpaceMorph
    {
        public abstract Point3d MorphPoint(Point3d point);
    }
}
