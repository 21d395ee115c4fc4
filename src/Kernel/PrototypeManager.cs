/*
 * A plain list of prototype records with no members of its own.
 */
using System.Collections.Generic;
using static Alpha_Build.Kernel.ApiData;

namespace Alpha_Build.Kernel
{
    public class PrototypeManager:List<S_Prototype>
    {
        public PrototypeManager()
        {
                
        }
    }
}
