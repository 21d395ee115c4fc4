/*
 * Sends one HTTP request per call through a new HttpClient with the given millisecond timeout,
 * serializing any object with Json.NET as a UTF-8 JSON body, and returns the response text; Post
 * is Request fixed to POST.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Alpha_Build.Http
{
    /// <summary>
    /// Calls over HTTP with the object as a JSON body; a failed or unanswered call gives "" and
    /// never throws.
    /// </summary>
    public static class HttpHelpter
    {
        /// <summary>
        /// Each name is sent as the HTTP method via ToString.
        /// </summary>
        public enum ReqType { GET, POST, PUT, DELETE }

        public static Task<string> Post(string url, object data, int timeout) => Request(url, timeout, ReqType.POST, data);

        public static async Task<string> Request(string url, int timeout, ReqType type, object obj = null)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(timeout) })
                using (var request = new HttpRequestMessage(new HttpMethod(type.ToString()), url))
                {
                    if (obj != null)
                        request.Content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
                    var response = await client.SendAsync(request);
                    // A non-success status gives the same "" as a thrown error.
                    return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
