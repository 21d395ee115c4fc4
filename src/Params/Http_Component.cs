using Alpha_Build.Http;
using Grasshopper.Kernel;
using System;
using System.Threading.Tasks;

namespace Alpha_Build.Params
{
    /// <summary>
    /// A component that asks the local service without blocking the solution: SolveGetData sends
    /// the request, and once the answer is in Resp and ERR, the solution is expired and the next
    /// solve calls SetData.
    /// </summary>
    public abstract class Http_Component : Alpha_Component
    {
        protected string Resp = "";
        protected string ERR = "";
        private bool answered;

        protected Http_Component(string name) : base(name)
        {
        }

        protected abstract void SolveGetData(IGH_DataAccess DA);
        protected abstract void SetData(IGH_DataAccess DA);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!answered)
            {
                SolveGetData(DA);
                return;
            }
            answered = false;
            SetData(DA);
        }

        protected void POST(string url, object data, int timeout, Action<string> x)
            => Answer(url, HttpHelpter.Post(url, data, timeout), x);

        protected void GET(string url, int timeout, Action<string> x)
            => Answer(url, HttpHelpter.Request(url, timeout, HttpHelpter.ReqType.GET), x);

        /// <summary>
        /// Resumes on the caller's context, so the expiry comes from the thread that solved.
        /// </summary>
        private async void Answer(string url, Task<string> request, Action<string> x)
        {
            Resp = await request;
            ERR = Resp == "" ? "No answer from " + url : "";
            answered = true;
            x?.Invoke(Resp);
            ExpireSolution(true);
        }
    }
}
