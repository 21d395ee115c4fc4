/*
 * Names one of eight anchor points as a side plus an Alternate flag, numbered Side*2 plus one if
 * Alternate, so side 2 alternate is 5; Pair flips the flag on the same side, and Match also moves
 * two sides on.
 */
namespace Alpha_Build.AlphaBuild.Primitive
{
    public struct Octon
    {
        public QM Side;
        public bool Alternate;

        public int Value => (Alternate ? 1 : 0) + (Side.Value * 2);

        public QM Corner => Side + (QM)(Alternate ? 1 : 0);

        public Octon Pair => new Octon(Side, !Alternate);
        public Octon Match => new Octon(Side + (QM)2, !Alternate);

        public Octon(QM side, bool alternate)
        {
            Side = side;
            Alternate = alternate;
        }

        public override string ToString()
        {
            return Side + (Alternate ? "!" : " ");
        }
    }
}
