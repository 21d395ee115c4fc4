/*
 * Models the sides and corners of a placed unit and a packed pin code. An Edge is one side of an
 * Instance_Unit and creates its native and alternate half-edges when built. A Joint is one corner;
 * Before and After give the half-edges on either side of that corner, which is what adjacency
 * search links. ProxySide and Vertex map a side or corner through the owner's orientation.
 * StructPIN packs a datum index, a corner and two flags into a ushort and unpacks them.
 */
using System;
using Alpha_Build.Kernel.Arrangement;
using Alpha_Build.Kernel.Primitive;

namespace Alpha_Build.Kernel.Targets
{
    public class Edge:IComparable<Edge>
    {
        public Instance_Unit OwnerCell { get;    }
        public HemiEdge Hemi_Native { get; } 
        public HemiEdge Hemi_Alternate { get; } 

        /// <summary>
        /// Edges are equal when they have the same owner id and side, even if they are separate
        /// objects.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Edge;
            if (other is null)
                return false;
            return other.OwnerCell.Id == OwnerCell.Id && other.Side == Side;
        }

        public Edge(Instance_Unit ownerCell, QM side)
        {
            OwnerCell = ownerCell;
            Side = side;
            Hemi_Native = new HemiEdge(this, out var alt);
            Hemi_Alternate = alt;
        }

        public override string ToString() => $"[{OwnerCell.Id:00}{ProxySide}]{Side}";
        public string ToSimpleString() => OwnerCell.Id.ToString("00") + Side;

        public QM ProxySide => OwnerCell.Orientation.GetPanelQ(Side);
        public int OwnerId => OwnerCell.Id;
        public QM Side { get; }

        /// <summary>
        /// Orders by owner id, then by side value.
        /// </summary>
        public int CompareTo(Edge other)
        {
            if (ReferenceEquals(this, other))
                return 0;
            if (other is null)
                return 1;
            var result = OwnerId.CompareTo(other.OwnerId);
            if (result != 0)
                return result;
            return Side.Value.CompareTo(other.Side.Value);
        }
    }

    public class Joint : IComparable<Joint>
    {
        public Instance_Unit Owner { get; }
        public QM Corner { get; }

        /// <summary>
        /// A joint with no owner reports QM.A.
        /// </summary>
        public QM Vertex => Owner?.Orientation.GetVertexQ(Corner) ?? QM.A;

        public Joint(Instance_Unit owner, QM vertex)
        {
            Owner = owner;
            Corner = vertex;
        }

        /// <summary>
        /// The alternate half of the owner's edge at the previous corner.
        /// </summary>
        public HemiEdge Before => Owner[Corner - 1].Hemi_Alternate;
        /// <summary>
        /// The native half of the owner's edge at this corner.
        /// </summary>
        public HemiEdge After => Owner[Corner].Hemi_Native;



        public override string ToString() => Owner != null ? $"[{Owner.Id:00}{Vertex}]{Corner}" : "-Nan- ";
        public string ToSimpleString() => Owner != null ? $"{Owner.Id:00}{Corner}" : "-Nan- ";

        public int OwnerId => Owner?.Id ?? -1;
        public QM Side => Corner;
        public QM ProxySide => Vertex;

        /// <summary>
        /// Compares owner ids only, so two corners of one unit rank as equal.
        /// </summary>
        public int CompareTo(Joint other)
        {
            if (other != null)
                return OwnerId.CompareTo(other.OwnerId);
            return 1;
        }
    }
    public struct StructPIN
    {
        public readonly QM AttachingCorner;
        public readonly int DatumIndex;
        public readonly bool Story;
        public readonly bool PrecedingEdge;

        public StructPIN(int datum, bool story, bool precedingEdge, QM attachingCorner)
        {
            Story = story;
            PrecedingEdge = precedingEdge;
            DatumIndex = datum;
            AttachingCorner = attachingCorner;
        }

        /// <summary>
        /// Datum index in the high byte, Story as 8, PrecedingEdge as 4, corner in the low bits;
        /// datum 3, corner 2, Story set gives 768 | 2 | 8 = 778. A datum index of 0xFF encodes as
        /// ushort.MaxValue, the empty pin.
        /// </summary>
        public ushort Code =>
            DatumIndex == 0xFF ? ushort.MaxValue : (ushort) (((DatumIndex & 0xFF) << 8) | AttachingCorner.Value |
                                                             (Story ? 8 : 0) | (PrecedingEdge ? 4 : 0));

        public StructPIN(ushort code)
        {
            if (code == ushort.MaxValue)
            {
                DatumIndex = 0xFF;
                AttachingCorner = new QM(0);
                Story = false;
                PrecedingEdge = false;
                return;
            }

            DatumIndex = (code >> 8) & 0xFF;
            // Only the low two bits are read, so corners 0 to 3 round-trip.
            AttachingCorner = new QM((code & 0b11));
            Story = (code & 0b1000) == 0b1000;

            PrecedingEdge = (code & 0b100) == 0b100;
        }

        public static StructPIN Empty = new StructPIN(ushort.MaxValue);
    }
}
