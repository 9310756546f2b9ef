// Stand-in for Unity's WWW (engine stand-in, not Unity's code): a real HTTP GET through .NET's
// HttpClient, through the proxy named by the WWW_PROXY environment variable when it is set.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's WWW, which exposes isDone, error and text to the caller, this stub keeps the
    /// status and error private and only writes them as a log line through ReportFinished.
    /// </summary>
    public class WWW
    {
        static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();
        static readonly List<WWW> running = new List<WWW>();

        volatile bool done;
        internal bool reported;
        string errorField;
        int status;

        public WWW(string url)
        {
            Engine.Out.WriteLine("www: GET " + url);
            lock (running) running.Add(this);
            var client = Client(Environment.GetEnvironmentVariable("WWW_PROXY"));
            Task.Run(async () =>
            {
                try
                {
                    using var response = await client.GetAsync(url);
                    status = (int)response.StatusCode;
                    if (!response.IsSuccessStatusCode) errorField = status + " " + response.ReasonPhrase;
                }
                catch (Exception ex)
                {
                    errorField = ex is TaskCanceledException ? "timeout" : ex.Message;
                }
                done = true;
            });
        }

        static HttpClient Client(string proxy)
        {
            lock (clients)
            {
                string key = proxy ?? "";
                if (clients.TryGetValue(key, out var c)) return c;
                var handler = new HttpClientHandler();
                if (!string.IsNullOrEmpty(proxy)) { handler.Proxy = new WebProxy(proxy); handler.UseProxy = true; }
                return clients[key] = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
            }
        }

        /// <summary>Called by the frame loop: writes `www: done &lt;status or error&gt;` once per request.</summary>
        internal static void ReportFinished()
        {
            lock (running)
            {
                if (running.Count == 0) return;
                foreach (var w in running.ToArray())
                {
                    if (!w.done || w.reported) continue;
                    w.reported = true;
                    running.Remove(w);
                    Engine.Out.WriteLine("www: done " + (w.status != 0 ? w.status.ToString() : w.errorField));
                }
            }
        }

        internal static void Reset() { lock (running) running.Clear(); }
    }
}
