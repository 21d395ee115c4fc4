/*
 * A Frame with a name. GetHolder swaps X and Y when vertical is true, and the holder it returns
 * has no location.
 */
namespace Alpha_Build.AlphaBuild.Primitive.Frames
{
    public class NamedFrame:Frame
    {
        public string Name;
        public Holder GetHolder(bool vertical)=> vertical ?new Holder(Y,X):new Holder(X,Y);

        public NamedFrame(int x,int y, string name):base(x,y) => Name = name;
        public override string ToString() => $"{Name} {X}x{Y}" ;
    }
}
