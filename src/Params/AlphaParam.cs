/*
 * Abstract bases for the plugin's persistent non-geometry parameters, which take their name and
 * hexagon icon from the concrete type's name. AlphaSynathParam changes only the exposure level and
 * the hexagon colour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;


using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace Alpha_Build.Params
{
    public abstract class AlphaParam<T>: GH_PersistentParam<T> where T : class ,IGH_Goo
    {
        /// <summary>
        /// This is the fill behind the icon letter. Subclasses override it to recolour the icon
        /// without touching the icon code.
        /// </summary>
        protected virtual Color HexaFillColor => Color.FromArgb(66 , 83 , 93); 
        public AlphaParam(string description) : base( "" ,  "" , description , AlphaBuild_Startup.rootName , "Params")
        {
            // The type name must have at least six characters, and at least seven for the icon
            // letter taken below.
            this.Name = this.GetType().Name.Substring(6).Replace("_"," ");
            this.NickName = this.Name;
        }
        public AlphaParam() : this("") { }
        protected override Bitmap Icon => GetType().Name.Substring(6,1).CreateIcon( Color.AliceBlue , new SolidBrush(HexaFillColor)) ;

        /// <summary>
        /// This prompt and Prompt_Plural both accept at once and leave the passed value or list as
        /// it was.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref T ghGoo) => GH_GetterResult.accept; 

        protected override GH_GetterResult Prompt_Plural(ref List<T> ghGoos) => GH_GetterResult.accept;

    }

     /// <summary>
     /// Uses the same naming and icon scheme as AlphaParam, but is listed at tertiary exposure with
     /// a dark red hexagon.
     /// </summary>
     public abstract class AlphaSynathParam<T> : AlphaParam<T> where T : class, IGH_Goo
        {
        protected AlphaSynathParam(string description):base(description){}
        public AlphaSynathParam() : this("") { }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override Color HexaFillColor => Color.FromArgb(59 , 25 , 25);
    }
}
