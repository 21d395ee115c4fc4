/*
 * A Frame sized X by Y that has a PIN location, with its corners indexed counterclockwise from
 * that location. Place positions one holder against a corner of another, and Parse reads the size
 * and an optional location from text.
 */
using System.Text.RegularExpressions;

namespace Alpha_Build.AlphaBuild.Primitive.Frames
{
    public class Holder : Frame
    {
        private static readonly Regex SizeParser = new Regex(@"(?<x>\d+)x(?<y>\d+)");
        /// <summary>
        /// Matches integers that follow "(" or ",". In "Holder 3x4 (2,-1)" that gives the location
        /// (2,-1), and the size digits are skipped.
        /// </summary>
        private static readonly Regex LocParser = new Regex(@"(?<=[\(,])-?\d+");
        public PIN Location;
        public Holder(int x,int y):base(x,y)
        {
        }

        /// <summary>
        /// An alternate datum shifts its side by two, which selects the offset of the opposite
        /// corner.
        /// </summary>
        private Frame Delta(Octon datum)
        {
            if (datum.Alternate) datum.Side = datum.Side + 2;
            return datum.Side.Value switch {0=> new Frame(0,Y),
                1=> new Frame(0,0),
                2=> new Frame(X,0),
                _=> new Frame(X, Y) };
        }
        /// <summary>
        /// a[datum] is evaluated before Delta, so a's corner uses the side before any alternate
        /// shift. Example: a at (0,0) and side 0 give a location of (0,-Y), which puts this holder
        /// directly below a.
        /// </summary>
        public void Place(Holder a,Octon datum)=>Location=a[datum]-Delta(datum);
        public void Place()=>Location=new PIN(0,0);
        public PIN this[Octon index] => this[index.Side];
        /// <summary>
        /// Location must be set first, through Place or Parse, or the addition fails on null. Any
        /// index outside 0 to 3 returns the location itself.
        /// </summary>
        public PIN this[Q index] {

            get
            {
                PIN anchor = Location;
                Frame offset=index.Value switch
                {
                    0 => new Frame(0, 0),
                    1 => new Frame(X, 0),
                    2 => new Frame(X, Y),
                    3 => new Frame(0, Y),
                    _=> new Frame(0, 0)
                };
                return anchor + offset;
            }
        } 

        public override string ToString() => $"Holder {X}x{Y} {Location}";

        /// <summary>
        /// The name is dropped and Location stays null.
        /// </summary>
        public Holder(NamedFrame frame) : base(frame.X, frame.Y)
        {
        }

        
        static int parser(Match m,string c)=>int.Parse(m.Groups[c].Value); 

        public static Holder Parse(string s)
        {
            Match match1 = SizeParser.Match(s);
            if (!match1.Success) return null;
            Holder result=new Holder(parser(match1,"x"), parser(match1,"y"));

            var loc=LocParser.Matches(s);
            // If fewer than two coordinates are found, Location stays null.
            if (loc.Count>=2)
            {
                var x=int.Parse(loc[0].Value);
                var y=int.Parse(loc[1].Value);
                result.Location = new PIN(x, y);
            }

            return result;

        }
    }
}
