/*
 * Thin wrappers for calls to the local HTTP server. Each helper prefixes the path with the base
 * address and passes 2000 as the timeout argument. PostUser registers this machine and keeps the
 * server's answer in settings, where AlphaManager.CreateUser finds it.
 */
using Alpha_Build.Http;
using Alpha_Build.Properties;
using Newtonsoft.Json;
using Rhino.UI;
using System.Threading.Tasks;

namespace Alpha_Build.Kernel
{
    public static class ApiHelper
    {
        private static string ADDRESS(string tail)=> "http://localhost:3000" + tail;
        public static Task<string> POST(string address, object data) => HttpHelpter.Post(ADDRESS(address), data, 2000);
        public static Task<string> PUT(string address, object data) => HttpHelpter.Request(ADDRESS(address), 2000, type:HttpHelpter.ReqType.PUT,obj: data);
        public static Task<string> DEL(string address, object data) => HttpHelpter.Request(ADDRESS(address), 2000, type: HttpHelpter.ReqType.DELETE, obj: data);
        public static Task<string> GET(string address) => HttpHelpter.Request(ADDRESS(address), 2000, type: HttpHelpter.ReqType.GET);
        /// <summary>
        /// Sent to and read back from /authorize; id stays null when the client builds a user.
        /// </summary>
        public class S_User
        {
            public int? id;
            public string machine;
            public string name;
            public string type;
            public string state;
            public S_User() { }
            public S_User(string machine, string name, string type)
            {
                this.machine = machine;
                this.name = name;
                this.type = type;
            }
        }
        /// <summary>
        /// async void, so callers cannot await it or catch its exceptions. When the response
        /// deserializes to null, a message box reports it and nothing is saved. Otherwise the raw
        /// response text is stored as Registration, which CreateUser reads to detect an earlier
        /// registration.
        /// </summary>
        public async static void PostUser(string machine, string name)
        {
            var response = await POST("/authorize", new S_User(machine, name, "beta"));
            var user = JsonConvert.DeserializeObject<S_User>(response);
            if (user == null) { Dialogs.ShowMessage("Shittt!!!", "Response"); return; }
            Dialogs.ShowMessage("["+user.name + "] has been " + user.state + " ", "Response");
            Settings.Default.Registration = response;
            Settings.Default.Save();
        }
    }
}
