// Stand-in for Unity's WWW: a real HTTP GET through HttpClient, started when the object is created,
// with a 5 s timeout. The proxy comes from the http_proxy environment variable at each request (none
// when it is unset), which is how a run points the game's fixed address at a server on this machine.
// Written for this project from the game's calls.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);
        private volatile bool done;
        private string _text = "";
        private string _error;
        private readonly Task fetch;

        public WWW(string url)
        {
            fetch = Task.Run(() => Fetch(url));
        }

        /// <summary>Frames take no real time here, so a coroutine waiting on the request waits for it.</summary>
        internal void Finish()
        {
            fetch.Wait();
        }

        /// <summary>Null while running and on success; the reason on failure, timeout or a non-2xx status.</summary>
        public string error
        {
            get { return done ? _error : null; }
        }

        /// <summary>The body once the request has succeeded; empty before and on failure.</summary>
        public string text
        {
            get { return done ? _text : ""; }
        }

        private async Task Fetch(string address)
        {
            try
            {
                string proxy = Environment.GetEnvironmentVariable("http_proxy");
                HttpClientHandler handler = new HttpClientHandler();
                if (string.IsNullOrEmpty(proxy))
                {
                    handler.UseProxy = false;
                }
                else
                {
                    handler.UseProxy = true;
                    handler.Proxy = new WebProxy(proxy);
                }
                using (HttpClient client = new HttpClient(handler, true) { Timeout = Timeout })
                using (HttpResponseMessage response = await client.GetAsync(address).ConfigureAwait(false))
                {
                    string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                    {
                        _text = body;
                    }
                    else
                    {
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (TaskCanceledException)
            {
                _error = "Request timeout";
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            finally
            {
                done = true;
            }
        }
    }
}
