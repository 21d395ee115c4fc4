/*
 * Plain data classes that Json.NET maps to and from the local server's JSON. InitData is the shape
 * of the /init payload that AlphaManager.syncData stores in Table; the S_ classes are its records,
 * and each inherits an integer id from S_BASE.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Alpha_Build.Kernel
{
    public class ApiData
    {
        public abstract class S_BASE
        {
            /// <summary>
            /// Stays -1 when a payload carries no id.
            /// </summary>
            public int id = -1;
        }
        public class S_Board : S_BASE
        {
            public string name;
            public int scope;
            public int archive;
            public int opennurbs;

            public override string ToString() => name;
        }

        public class UnitData : S_BASE
        {
            public S_Channel SChannel;
            public string data;
            public APIUnit origin;
            /// <summary>
            /// Needs origin and SChannel set, since a null in either throws here.
            /// </summary>
            public override string ToString() => origin.name + ": " + SChannel.name; 
        }
        public class APIUnit : S_BASE
        {
            public S_Board SBoard;
            public string name;

            public override string ToString() => name;
        }

        public class S_Channel : S_BASE
        {
            public string name;
            public  override string ToString() => name; 
        }


        public class InitData
        {
            public List<S_Board> boards;
            public List<S_Channel> channels;
            public List<S_Layer> layers;
            public List<S_Category> cats;
            public List<S_Frame> frames;
        }

        /// <summary>
        /// The two-argument constructor pairs an id with its parent's id; the empty one lets
        /// Json.NET create the object before filling fields.
        /// </summary>
        public class S_Parental : S_BASE
        {
            public int parent;
            public S_Parental() { }
            public S_Parental(int id, int parent)
            {
                this.id = id;
                this.parent = parent;
            }
        }

        public class S_Prototype : S_BASE
        {
            string board;
            string creator;
            string name;
            string data;
            string bitmap;
        }

        public class S_Unit : S_Prototype
        {

        }

        public class S_Category : S_BASE
        {
            public string name;
            public string pt; // parent tag
            /// <summary>
            /// Shows as the parent tag in brackets before the name, e.g. "[A] Walls".
            /// </summary>
            public override string ToString()=> "["+pt+"] "+name;
        }

        public class S_Frame: S_BASE
        {
            public int X;
            public int Y;
        }

        public class S_Layer: S_Parental
        {
            public int color;
            public string name;
            public int scale;
            /// <summary>
            /// Exposes color as a System.Drawing.Color through ARGB packing: opaque red (alpha 255,
            /// red 255) is stored as -65536, and FromArgb reads it back.
            /// </summary>
            public Color RealColor
            {
                get => Color.FromArgb(color);
                set => color = value.ToArgb();
            }

            public List<string> tags;
            public override string ToString()=> name+" : [ "+tags.Join(" | ")+" ]";
        }
    }
}
