/*
 * An unchangeable value holding an owner id and two Q values, an instance side and a proxy side.
 */
using Alpha_Build.AlphaBuild.Primitive;
namespace Alpha_Build.AlphaBuild.Targets
{
    public struct Panel : ITarget
    {
        public int OwnerId { get; }
        public Q Side { get; }
        public Q ProxySide { get; }

        public Panel(int owner, Q instanceside, Q proxyside)
        {
            OwnerId = owner;
            Side = instanceside;
            ProxySide = proxyside;
        }

       /// <summary>
       /// Only OwnerId and Side appear in the text.
       /// </summary>
       public override string ToString() => $"P.{OwnerId}{Side}";
    }

}
