// Stand-in for Unity's WWW (real HTTP through one shared HttpClient) and, in
// UnityEngine.Networking, ServiceUrl: the SERVICES_URL rewrite of "*.example" hosts and the frame
// rule that every request started in a frame is finished before the next frame's scripts run.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public static class ServiceUrl
    {
        public static readonly HttpClient Client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true })
        {
            Timeout = System.TimeSpan.FromSeconds(15)
        };

        private static readonly List<KeyValuePair<Task, System.Action>> pending = new List<KeyValuePair<Task, System.Action>>();

        // A URL whose host ends in ".example" goes to SERVICES_URL + "/" + host + path and query
        // (SERVICES_URL is read at each call); other URLs stay as they are.
        public static string Rewrite(string url)
        {
            string services = System.Environment.GetEnvironmentVariable("SERVICES_URL");
            System.Uri uri;
            if (string.IsNullOrEmpty(services) || !System.Uri.TryCreate(url, System.UriKind.Absolute, out uri))
            {
                return url;
            }
            if ((uri.Scheme != "http" && uri.Scheme != "https") || !uri.Host.EndsWith(".example", System.StringComparison.OrdinalIgnoreCase))
            {
                return url;
            }
            return services.TrimEnd('/') + "/" + uri.Host + uri.PathAndQuery;
        }

        // Registers a request; finish runs at the start of the next frame, once the task has ended
        // (or after 15 s of real time, with the task unfinished).
        public static void Track(Task task, System.Action finish)
        {
            lock (pending)
            {
                pending.Add(new KeyValuePair<Task, System.Action>(task, finish));
            }
        }

        internal static void FinishPending()
        {
            KeyValuePair<Task, System.Action>[] list;
            lock (pending)
            {
                list = pending.ToArray();
                pending.Clear();
            }
            if (list.Length == 0)
            {
                return;
            }
            Task[] tasks = System.Array.ConvertAll(list, kv => kv.Key);
            try
            {
                Task.WaitAll(tasks, System.TimeSpan.FromSeconds(15));
            }
            catch (System.AggregateException)
            {
            }
            foreach (KeyValuePair<Task, System.Action> kv in list)
            {
                try
                {
                    kv.Value();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // The message of the innermost exception of a failed task.
        public static string ErrorOf(Task task)
        {
            if (!task.IsCompleted)
            {
                return "Request timeout";
            }
            if (task.IsCanceled)
            {
                return "Request timeout";
            }
            System.Exception e = task.Exception;
            while (e != null && e.InnerException != null)
            {
                e = e.InnerException;
            }
            return e != null ? e.Message : "Unknown error";
        }
    }
}

namespace UnityEngine
{
    public class WWW : System.IDisposable
    {
        private sealed class Reply
        {
            public int code;
            public string reason;
            public byte[] body;
            public Dictionary<string, string> headers;
        }

        private readonly string requestUrl;
        private bool done;
        private string err;
        private byte[] data = new byte[0];
        private Dictionary<string, string> replyHeaders = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            requestUrl = url;
            Task<Reply> task = Send(ServiceUrl.Rewrite(url), postData, headers);
            ServiceUrl.Track(task, () => Complete(task));
        }

        private static async Task<Reply> Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            using (HttpResponseMessage response = await ServiceUrl.Client.SendAsync(request).ConfigureAwait(false))
            {
                Reply reply = new Reply();
                reply.code = (int)response.StatusCode;
                reply.reason = response.ReasonPhrase ?? "";
                reply.body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                reply.headers = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
                foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                {
                    reply.headers[h.Key] = string.Join(", ", h.Value);
                }
                foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                {
                    reply.headers[h.Key] = string.Join(", ", h.Value);
                }
                reply.headers["STATUS"] = "HTTP/1.1 " + reply.code + " " + reply.reason;
                return reply;
            }
        }

        private void Complete(Task<Reply> task)
        {
            done = true;
            if (task.Status != TaskStatus.RanToCompletion)
            {
                err = ServiceUrl.ErrorOf(task);
                return;
            }
            Reply reply = task.Result;
            data = reply.body;
            replyHeaders = reply.headers;
            err = reply.code >= 200 && reply.code < 400 ? null : reply.code + " " + reply.reason;
        }

        public string url
        {
            get { return requestUrl; }
        }

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            // Progress jumps straight from 0 to 1 here, whereas Unity's WWW reports partial
            // progress while the download runs.
            get { return done ? 1f : 0f; }
        }

        public string error
        {
            get { return err; }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data); }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return replyHeaders; }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(data);
                return t;
            }
        }

        public void Dispose()
        {
        }

        public static string UnEscapeURL(string s)
        {
            return System.Net.WebUtility.UrlDecode(s);
        }
    }
}
