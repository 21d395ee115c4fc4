/*
 * A Grasshopper component that turns the adjacencies of a building into lines. Each line runs
 * between the unit centres of the two units an adjacency connects, and only the first entry of the
 * building's Value is read. Both line outputs receive the same lines; the first is hidden from the
 * viewport.
 */
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Params;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace Alpha_Build.Components.Tool
{
    public class Connection_Lines : Alpha_Component
    {

        #region Constructor
        public Connection_Lines()
            : base("Connection_Lines")
        {
        }
        #endregion

        #region GH Setup
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // List access, so the whole set of units arrives in one solve.
            pManager.AddParameter(new Param_Unit { Access = GH_ParamAccess.list});
            pManager.AddParameter(new Param_Building());

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_LineParam("Connections", "", "", GH_ParamAccess.list);
            // This duplicates the first output's name, and the next call hides output 0, so only
            // this copy of the lines is drawn.
            pManager.Register_LineParam("Connections", "", "", GH_ParamAccess.list);
            pManager.HideParameter(0);
            pManager.Register_PointParam("Grips", "", "Grips in use",GH_ParamAccess.list);


        }
        #endregion

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the building input fails to read, this default object is what gets used.
            GH_Building building = new GH_Building();
            // A new list replaces the stored field on every solve.
            units = new List<GH_Unit>();
            DA.GetData(1, ref building);
            DA.GetDataList(0, units);
            // The lines come from building.Value[0] only; adjacencies of any later entries are not
            // drawn.
            var edges = building.Value[0].Adjacencies.Select(i => new Line(i.Connection.A.UnitCenter(), i.Connection.B.UnitCenter()));
            DA.SetDataList(0, edges);
            // The same lines are built again here for the visible output.
            DA.SetDataList(1, building.Value[0].Adjacencies.Select(i => new Line(i.Connection.A.UnitCenter(), i.Connection.B.UnitCenter())));
        }
        List<GH_Unit> units;
        #region Menu
        public override System.Guid ComponentGuid
            => new System.Guid("DC704345-AB18-4FDB-966D-BFAA133BCC15");
        #endregion

    }

}
