/*
 * A Grasshopper parameter for frames that asks the user to draw a rectangle and turns it into a
 * frame.
 */
using Alpha_Build.Kernel.Primitive.Frames;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using System;
namespace Alpha_Build.Params
{
    public class Param_Frame : AlphaParam<GH_Frame>
    {
        public Param_Frame() : base() { }
        public override Guid ComponentGuid => new Guid("{17474A6A-B855-492C-8C00-7BACEE7F9350}");


        protected override GH_GetterResult Prompt_Singular(ref GH_Frame value)
        {
            value = new GH_Frame();
            // The drawn rectangle goes through GH_Frame.CastFrom, so a rectangle the frame cannot
            // accept cancels the prompt.
            if (!value.CastFrom(Grasshopper.Getters.GH_RectangleGetter.GetRectangle())) return GH_GetterResult.cancel;

                
            
            return GH_GetterResult.success;
        }

    }

}
