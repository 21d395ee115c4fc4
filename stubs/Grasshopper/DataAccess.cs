// Stand-in for Grasshopper (the host that loads the plug-in): the data access a component's SolveInstance gets.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public interface IGH_DataAccess
    {
        int Iteration { get; }
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool SetData(int paramIndex, object data);
        bool SetDataList(int paramIndex, IEnumerable data);
    }

    /// <summary>
    /// One iteration of a solution: an item input gives its item at the iteration (its last item when
    /// shorter), a list input its whole list; outputs collect under path {0}, lists of later
    /// iterations under {iteration}.
    /// </summary>
    internal class GH_DataAccess : IGH_DataAccess
    {
        readonly GH_Component m_component;
        readonly List<List<IGH_Goo>> m_inputs;
        readonly int m_iterations;

        public GH_DataAccess(GH_Component component, List<List<IGH_Goo>> inputs, int iteration, int iterations)
        {
            m_component = component;
            m_inputs = inputs;
            Iteration = iteration;
            m_iterations = iterations;
        }

        public int Iteration { get; }

        List<IGH_Goo> Items(int index)
        {
            var all = m_inputs[index];
            if (m_component.Params.Input[index].Access != GH_ParamAccess.item) return all;
            return all.Count == 0 ? all : new List<IGH_Goo> { all[System.Math.Min(Iteration, all.Count - 1)] };
        }

        bool Cast<T>(int index, IGH_Goo goo, out T value)
        {
            if (GH_Convert.TryCast(goo, out value)) return true;
            m_component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                $"Data conversion failed from {goo.TypeName} to {typeof(T).Name} (input {m_component.Params.Input[index].NickName})");
            return false;
        }

        public bool GetData<T>(int index, ref T destination)
        {
            var goo = Items(index).FirstOrDefault();
            if (goo == null || !Cast(index, goo, out T value)) return false;
            destination = value;
            return true;
        }

        public bool GetDataList<T>(int index, List<T> list)
        {
            var items = Items(index);
            if (items.Count == 0) return false;
            bool ok = true;
            foreach (var goo in items)
            {
                T value = default;
                if (goo != null && !Cast(index, goo, out value)) ok = false;
                list.Add(value);
            }
            return ok;
        }

        /// <summary>
        /// Output paths here depend only on the access and the iteration, unlike Grasshopper, which
        /// derives them from the paths of the input branches being solved.
        /// </summary>
        GH_Path OutputPath(int paramIndex) =>
            new GH_Path(m_component.Params.Output[paramIndex].Access == GH_ParamAccess.item || m_iterations == 1 ? 0 : Iteration);

        public bool SetData(int paramIndex, object data) => SetDataList(paramIndex, new[] { data });

        public bool SetDataList(int paramIndex, IEnumerable data)
        {
            if (data == null) return false;
            var items = data.Cast<object>().ToList();
            var output = m_component.Params.Output[paramIndex];
            var path = OutputPath(paramIndex);
            int before = output.VolatileData.get_Branch(path)?.Count ?? 0;
            output.AddVolatileDataList(path, items);
            var branch = output.VolatileData.get_Branch(path);
            return items.Where((item, i) => item != null && branch[before + i] == null).Count() == 0;
        }
    }
}
