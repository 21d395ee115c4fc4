/*
 * Declares an empty internal class that has no members and no behavior.
 */
namespace Alpha_Build
{
    internal class ParamProject
    {
    }
}
