/*
 * Names one corner of a unit and reaches the hemi-edges meeting at that corner. Vertex is the
 * corner mapped through the owner's orientation, and ordering uses only the owner's Id.
 */
using System;

namespace Alpha_Build.AlphaBuild.Targets
{
    public class Joint : IComparable<Joint>
    {
        public Arrangement.Instance_Unit Owner { get; }
        public Primitive.QM Corner { get; }
        /// <summary>
        /// A joint without an owner reports QM.A as its vertex.
        /// </summary>
        public Primitive.QM Vertex => Owner?.Orientation.GetVertexQ(Corner) ?? Primitive.QM.A;
        public Joint(Arrangement.Instance_Unit owner, Primitive.QM vertex)
        {
            this.Owner = owner;
            Corner = vertex;
        }

        /// <summary>
        /// Before is the alternate half of the edge on the preceding side; After is the native half
        /// of the edge on the corner's own side.
        /// </summary>
        public HemiEdge Before => Owner[Corner - 1].Hemi_Alternate;
        public HemiEdge After => Owner[(Primitive.QM)Corner.Value].Hemi_Native;

        public override string ToString()
            => Owner == null ? "-Nan- " : $"[{Owner.Id:00}{Vertex}]{Corner}";
        public string ToSimpleString()
            => Owner == null ? "-Nan- " : $"{Owner.Id:00}{Corner}";

        /// <summary>
        /// An ownerless joint gets -1, so it sorts below any owner with a non-negative Id.
        /// </summary>
        public int OwnerId => Owner?.Id ?? -1;
        public Primitive.QM Side => Corner;
        public Primitive.QM ProxySide => Vertex;
        public int CompareTo(Joint other)
            => other == null ? 1 : OwnerId.CompareTo(other.OwnerId);
    }
}
