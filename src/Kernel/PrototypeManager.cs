using System.Collections.Generic;
using ApiData;

namespace Alpha_Build.Kernel
{
    /// <summary>
    /// Holds the shared prototype list.
    /// </summary>
    public class PrototypeManager:List<S_Prototype>
    {
        public PrototypeManager()
        {
                
        }
    }
}
