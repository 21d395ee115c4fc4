/*
 * Nine named constants, implicitly numbered 0 to 8 in the order declared.
 */
using System.Runtime.Remoting.Messaging;

namespace Alpha_Build.Params
{
    public enum Termin
    {
        Alpha_Valid,
        Alpha_Corner,
        IsRef,
        RefID,
        ID,
        Name,
        Transform,
        XScope,
        Scope,
    }
}
