/*
 * Maps each unit to the fuses that start from it.
 */
using System.Collections.Generic;
using Alpha_Build.Kernel.Arrangement;

namespace Alpha_Build.Kernel.Topology
{
    public class JointTopology : Dictionary<Instance_Unit, List<AdjacencyFuse>>
    {
        public JointTopology(Dictionary<Instance_Unit, List<AdjacencyFuse>> toDictionary) : base(toDictionary)
        {
        }

        /// <summary>
        /// Removes, from each node unit's list, the fuses pointing back at x; x's own list is left
        /// unchanged, and a missing key throws.
        /// </summary>
        public void Cleanup(Instance_Unit x)
        {
            this[x].ForEach(f => { this[f.Node.Owner].RemoveAll(i => ReferenceEquals(i.Node.Owner, x)); });
        }
    }
}
