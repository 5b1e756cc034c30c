// Stand-in for the BestHTTP plug-in's classes that src/BestHTTP lacks: HTTPRequest and HTTPResponse
// do real HTTP with HttpClient (hosts ending in ".example" go to SERVICES_URL, as for WWW); the
// other types are only named by src/BestHTTP's delegates and interfaces.
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public byte[] Data { get; internal set; }

        public string DataAsText
        {
            get { return Data == null ? null : System.Text.Encoding.UTF8.GetString(Data); }
        }
    }

    /// <summary>
    /// Send starts the request; the callback runs on the game's thread at the start of the frame
    /// after it finished. Yielding the request waits for the callback.
    /// </summary>
    public class HTTPRequest : IEnumerator
    {
        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; private set; }
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        private OnRequestFinishedDelegate callback;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            this.callback = callback;
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            // Only the method and the rewritten address are sent here, with no request headers or
            // body, unlike BestHTTP's request, which sends its headers and raw data.
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), ServiceUrl.Rewrite(Uri.ToString()));
            Task task = ServiceUrl.Client.SendAsync(message).ContinueWith(sent =>
            {
                if (sent.IsFaulted || sent.IsCanceled)
                {
                    State = sent.IsCanceled ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
                    return;
                }
                HTTPResponse response = new HTTPResponse();
                response.StatusCode = (int)sent.Result.StatusCode;
                response.Data = sent.Result.Content.ReadAsByteArrayAsync().Result;
                Response = response;
                State = HTTPRequestStates.Finished;
            });
            ServiceUrl.Track(task, () =>
            {
                if (callback != null)
                {
                    callback(this, Response);
                }
            });
            return this;
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return State == HTTPRequestStates.Processing;
        }

        public void Reset()
        {
        }
    }

    public class ConnectionBase
    {
    }
}

namespace BestHTTP.ServerSentEvents
{
    public class EventSource
    {
    }

    public class Message
    {
    }
}

namespace BestHTTP.SignalR
{
    public class Connection
    {
    }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub
    {
    }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider
    {
    }
}

namespace BestHTTP.SignalR.Messages
{
    public class ClientMessage
    {
    }

    public class MethodCallMessage
    {
    }

    public interface IServerMessage
    {
    }
}
