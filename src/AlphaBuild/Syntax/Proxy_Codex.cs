/*
 * Describes a proxy unit: its Guid, skeleton point, Length by Width size, delegates that map
 * between corners and vertices, and small indices checked on assignment. Cluster is packed into an
 * integer beside four low bits, which its setter keeps.
 */
using System;
using Alpha_Build.AlphaBuild.Primitive;
using Alpha_Build.AlphaBuild.Primitive.Frames;
using Rhino.Geometry;

namespace Alpha_Build.AlphaBuild.Syntax
{
    internal class Proxy_Codex
    {
        public Guid ID;
        private readonly Arrangement.Building Owner;
        private readonly int parentIndex;

        public int _unitIndex;

        public Func<QM, QM> CornerToVertex;
        private int hashcode;
        private int id;

        private int idCode;
        public int Length;

        public XY Skeleton;

        public Func<QM, QM> VertexToCorner;
        public int Width;

        public Proxy_Codex(XY skeleton, Guid id)
        {
            Skeleton = skeleton;
            ID = id;
        }

        public int Cluster
        {
            // Uses bits 4 to 11 of idCode. The setter clears everything above the low four bits,
            // then stores value masked to eight bits, so 300 reads back as 44.
            get => idCode >> 4 & 0xff;
            set
            {
                idCode &= 0xf;
                idCode |= (value & 0xff) << 4;
            }
        }

        public int Id
        {
            get => id;
            set
            {
                // Throws only above 127; negative values are accepted.
                if (value > 127)
                    throw new Exception("Order can not be grater than 254");
                id = value;
            }
        }

        public int UnitIndex
        {
            get => _unitIndex;
            set
            {
                if (value > 31)
                    throw new Exception("Internal_Cell Order can not be grater than 31");
                _unitIndex = value;
            }
        }

        public XY Size => new XY(Length, Width);

        /// <summary>
        /// Unit square corners followed by its centre (0.5, 0.5).
        /// </summary>
        private static readonly Polyline BaseCircle = new Polyline(new[]
       {
       new Point3d(0, 0, 0),
       new Point3d(1, 0, 0),
       new Point3d(1, 1, 0),
       new Point3d(0, 1, 0),
       new Point3d(0.5, 0.5, 0),
    });
    }
}
