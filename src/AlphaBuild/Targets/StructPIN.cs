/*
 * Packs a datum index, an attaching corner and two flags into one ushort, and unpacks them again.
 * A datum index of 255 stands for the empty value, which is encoded as ushort.MaxValue.
 */
namespace Alpha_Build.AlphaBuild.Targets
{
    public struct StructPIN
    {
        public readonly Primitive.QM AttachingCorner;
        public readonly int DatumIndex;
        public readonly bool Story, PrecedingEdge;
        public StructPIN(int datum, bool story, bool precedingEdge, Primitive.QM attachingCorner)
        {
            Story = story;
            PrecedingEdge = precedingEdge;
            DatumIndex = datum;
            AttachingCorner = attachingCorner;
        }

        public ushort Code
        {
            get
            {
                // The datum goes in bits 8 to 15, Story in bit 3, PrecedingEdge in bit 2 and the
                // corner in the low bits. For example, datum 5, corner 2, Story true and
                // PrecedingEdge false give 1280 | 2 | 8 = 1290.
                return DatumIndex == 255
                    ? ushort.MaxValue //empty
                    : (ushort)((DatumIndex & 0xff) << 8
                               | (int)AttachingCorner
                               | (Story ? 8 : 0)
                               | (PrecedingEdge ? 4 : 0));
            }

        }
        public StructPIN(ushort code)
        {
            if (code == ushort.MaxValue)
            {
                DatumIndex = 255;
                AttachingCorner = new Primitive.QM(0);
                Story = false;
                PrecedingEdge = false;
            }
            else
            {
                // Decoding 1290 gives datum 1290 >> 8 = 5, corner 1290 & 3 = 2, Story true from
                // bit 3, and PrecedingEdge false from bit 2.
                DatumIndex = code >> 8 & 0xff;
                AttachingCorner = new Primitive.QM(code & 0b11);
                Story = (code & 0b1000) == 0b1000;
                PrecedingEdge = (code & 0b0100) == 0b0100;
            }
        }
        /// <summary>
        /// Built from ushort.MaxValue, so Empty has datum 255, corner 0 and both flags false.
        /// </summary>
        public static StructPIN Empty = new StructPIN(ushort.MaxValue);
    }

}
