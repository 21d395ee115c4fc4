/*
 * Contract exposing an integer owner id plus two Q values, Side and ProxySide.
 */
using Alpha_Build.AlphaBuild.Primitive;

namespace Alpha_Build.AlphaBuild.Targets
{
    public interface ITarget
    {
        int OwnerId { get; }
        Q Side { get; }
        Q ProxySide { get; }
    }
}
