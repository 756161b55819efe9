/*
 * Makes blocking HTTP calls through HttpClient using Settings.WebProxy, and packs the status and
 * body into Response. GetRequest and Post send the token and app version, and GetRequest adds OS
 * details. The SimpleMode methods use BuildHeaders, which identifies the machine by
 * Settings.SimpleModeConfig.UId and machine name instead of the token. Each call creates and
 * disposes its own handler and client.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace PRINETOR.Print.Core.Helpers
{
    class WebRequestHelper
    {
        /// <summary>
        /// Set once by the constructor and sent as X-PRINETOR-Auth by GetRequest and Post.
        /// </summary>
        private string _token = "";

        public WebRequestHelper(string token)
        {
            _token = token;
        }

        internal Response GetRequest(string path)
        {
            var ret = new Response();

            HttpClientHandler handler = new HttpClientHandler
            {
                Proxy = Settings.WebProxy
            };

            using (var client = new HttpClient(handler))
            {
                client.DefaultRequestHeaders.Add("Accept", "application/json");
                client.DefaultRequestHeaders.Add("X-PRINETOR-Version", Settings.Version);
                client.DefaultRequestHeaders.Add("X-PRINETOR-Auth", _token);
                client.DefaultRequestHeaders.Add("X-OS-Name", Settings.OsName);
                client.DefaultRequestHeaders.Add("X-OS-Version", Settings.OsVersion);
                client.DefaultRequestHeaders.Add("X-OS-Frameworks", Settings.FrameworkVersions);

                // .Result blocks the caller, and network failures surface as AggregateException.
                // Error status codes do not throw; they come back in StatusCode. GetAsync buffers
                // the body, so it can be read both as text and as bytes.
                var result = client.GetAsync(path).Result;
                ret.StatusCode = (int)result.StatusCode;
                ret.Result = result.Content.ReadAsStringAsync().Result;
                ret.File = result.Content.ReadAsByteArrayAsync().Result;
            }

            return ret;
        }

        /// <summary>
        /// Applies the configured proxy to a WebRequest, but only when one is set.
        /// </summary>
        private void SetProxy(WebRequest wr)
        {
            if (Settings.WebProxy != null)
            {
                wr.Proxy = Settings.WebProxy;
            }
        }

        internal Response Post(string path, string json)
        {
            var ret = new Response();

            HttpClientHandler handler = new HttpClientHandler
            {
                Proxy = Settings.WebProxy
            };

            using (var client = new HttpClient(handler))
            {
                client.DefaultRequestHeaders.Add("Accept", "application/json");
                client.DefaultRequestHeaders.Add("X-PRINETOR-Version", Settings.Version);
                client.DefaultRequestHeaders.Add("X-PRINETOR-Auth", _token);

                // A null json is sent as an empty body. Parsing the content type replaces
                // StringContent's default text/plain header.
                var content = new StringContent(json ?? "") { Headers = { ContentType = MediaTypeHeaderValue.Parse("application/json") } };
                var result = client.PostAsync(path, content).Result;

                ret.StatusCode = (int)result.StatusCode;
                ret.Result = result.Content.ReadAsStringAsync().Result;
            }

            return ret;
        }

        /// <summary>
        /// Only the text body is returned; File stays null.
        /// </summary>
        internal Response SimpleModeGetFile(string url)
        {
            var ret = new Response();

            HttpClientHandler handler = new HttpClientHandler
            {
                Proxy = Settings.WebProxy
            };
            using (var client = new HttpClient(handler))
            {
                BuildHeaders(client);

                var result = client.GetAsync(url).Result;

                ret.StatusCode = (int)result.StatusCode;
                ret.Result = result.Content.ReadAsStringAsync().Result;
            }
            return ret;
        }

        internal void SimpleModeConfirmDownloaded(string url)
        {
            try
            {
                HttpClientHandler handler = new HttpClientHandler
                {
                    Proxy = Settings.WebProxy
                };

                using (var client = new HttpClient(handler))
                {
                    BuildHeaders(client);
                    // The response status is not checked; only exceptions, which are written to
                    // the console and rethrown, report a failure.
                    var result = client.PostAsync(url, null).Result;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Settings.SimpleModeConfig must be non-null, or reading UId throws
        /// NullReferenceException.
        /// </summary>
        private void BuildHeaders(HttpClient client)
        {
            client.DefaultRequestHeaders.Add("Accept", "application/json; charset=UTF-8");
            client.DefaultRequestHeaders.Add("X-Version", Settings.Version);
            client.DefaultRequestHeaders.Add("X-Identifier", Settings.SimpleModeConfig.UId.ToString());
            client.DefaultRequestHeaders.Add("X-Username", Environment.MachineName);
            client.DefaultRequestHeaders.Add("X-OSName", Settings.OsName);
            client.DefaultRequestHeaders.Add("X-OSVersion", Settings.OsVersion);
        }
    }
}
