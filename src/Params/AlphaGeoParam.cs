/*
 * Abstract base for the plugin's persistent geometry parameters. It places each one under the
 * startup root category in "Params" at secondary exposure, and draws its name and hexagon icon
 * from the concrete type's name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;


using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace Alpha_Build.Params
{
    public abstract class AlphaGeoParam<T> : GH_PersistentGeometryParam<T>
        where T : class , IGH_GeometricGoo
    {
        public AlphaGeoParam(string description) : base(new GH_InstanceDescription("", "", description, AlphaBuild_Startup.rootName, "Params")) {
            // Drops the first six characters of the concrete type name and turns underscores into
            // spaces. The type name must therefore be at least six characters long.
            this.Name = this.GetType().Name.Substring(6).Replace("_"," ");
            this.NickName = this.Name;
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary; 
        public AlphaGeoParam() : this("") { }
        protected AlphaGeoParam(GH_InstanceDescription nTag) : base(nTag) { }
        protected AlphaGeoParam(GH_InstanceDescription nTag , bool bIsListParam) : base(nTag , bIsListParam) { }

        /// <summary>
        /// The icon letter is the seventh character of the type name, drawn in AliceBlue on a brown
        /// hexagon.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => GetType().Name.Substring(6,1).CreateIcon(Color.AliceBlue , new SolidBrush(Color.FromArgb(119 , 60 , 38))) ; 

        /// <summary>
        /// The prompt accepts at once and leaves the passed value as it was.
        /// </summary>
        protected override GH_GetterResult Prompt_Singular(ref T ghGoo) => GH_GetterResult.accept; 

        protected override GH_GetterResult Prompt_Plural(ref List<T> ghGoos) => GH_GetterResult.accept;

    }
}
