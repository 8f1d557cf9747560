using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using TORDABEX.Common.Entities;

namespace TORDABEX
{
    /// <summary>
    /// HTTP posts whose answer reaches a callback as a Generic: the body under "response", or the
    /// failure under "ERRORS".
    /// </summary>
    public static class HttpData
    {
        /// <summary>
        /// Posts the body with basic authentication on a task of its own; the callback runs there.
        /// </summary>
        public static void Post(string url, string user, string password, string body, Func<Generic, Generic> callback)
        {
            Task.Run(() => callback(Send(url, user, password, body, "text/plain")));
        }

        /// <summary>
        /// Posts the parameters as a form and returns what the callback makes of the answer.
        /// </summary>
        public static Generic SyncPost(string url, Dictionary<string, string> parameters, Func<Generic, Generic> callback)
        {
            string form = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
            return callback(Send(url, null, null, form, "application/x-www-form-urlencoded"));
        }

        private static Generic Send(string url, string user, string password, string body, string contentType)
        {
            Generic answer = new Generic();
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    if (user != null)
                        client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
                    client.Headers[HttpRequestHeader.ContentType] = contentType;
                    answer.Add("response", client.UploadString(url, "POST", body));
                }
            }
            catch (Exception e)
            {
                Globals.IncludeError(url + ": " + e.Message, answer);
            }
            return answer;
        }
    }
}
