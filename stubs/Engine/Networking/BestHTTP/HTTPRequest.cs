// Stand-in for BestHTTP's HTTPRequest: real HTTP over HttpClient; callbacks and streamed fragments arrive on the main thread in frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch,
        Merge,
        Options
    }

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

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    public sealed class HTTPRequest : IEnumerator, INetworkJob
    {
        /// <summary>Streamed bodies are read at most this many fragments a frame.</summary>
        const int FragmentsPerFrame = 16;

        readonly List<KeyValuePair<string, List<string>>> headers = new List<KeyValuePair<string, List<string>>>();
        WWWForm form;
        WebCall call;
        Task<WebReply> sending;
        Task<byte[]> reading;
        WebReply reply;
        long downloaded;

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null)
        {
        }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
            StreamFragmentSize = 4 * 1024;
            Timeout = TimeSpan.FromSeconds(60);
            ConnectTimeout = TimeSpan.FromSeconds(20);
        }

        public Uri Uri { get; set; }

        public HTTPMethods MethodType { get; set; }

        public OnRequestFinishedDelegate Callback { get; set; }

        public OnDownloadProgressDelegate OnProgress;

        public HTTPRequestStates State { get; private set; }

        public HTTPResponse Response { get; private set; }

        public Exception Exception { get; private set; }

        public bool UseStreaming { get; set; }

        public int StreamFragmentSize { get; set; }

        /// <summary>
        /// Never read in this stub, which caches nothing, so setting it has no effect, unlike
        /// BestHTTP, where it keeps the request out of the cache.
        /// </summary>
        public bool DisableCache { get; set; }

        public TimeSpan Timeout { get; set; }

        public TimeSpan ConnectTimeout { get; set; }

        public byte[] RawData { get; set; }

        public bool IsDone
        {
            get { return State >= HTTPRequestStates.Finished; }
        }

        public void AddField(string fieldName, string value)
        {
            if (form == null)
            {
                form = new WWWForm();
            }
            form.AddField(fieldName, value);
        }

        public void AddHeader(string name, string value)
        {
            foreach (var header in headers)
            {
                if (string.Equals(header.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    header.Value.Add(value);
                    return;
                }
            }
            headers.Add(new KeyValuePair<string, List<string>>(name, new List<string> { value }));
        }

        public List<string> GetHeaderValues(string name)
        {
            foreach (var header in headers)
            {
                if (string.Equals(header.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return header.Value;
                }
            }
            return null;
        }

        public HTTPRequest Send()
        {
            if (State != HTTPRequestStates.Initial)
            {
                return this;
            }
            call = new WebCall
            {
                Url = Uri == null ? null : Uri.AbsoluteUri,
                Method = MethodType.ToString().ToUpperInvariant(),
                Timeout = Timeout,
                ConnectTimeout = ConnectTimeout,
                Stream = UseStreaming
            };
            foreach (var header in headers)
            {
                call.Headers.Add(new KeyValuePair<string, string>(header.Key, string.Join(", ", header.Value)));
            }
            bool hasBody = MethodType != HTTPMethods.Get && MethodType != HTTPMethods.Head;
            if (hasBody && RawData != null)
            {
                call.Body = RawData;
            }
            else if (hasBody && form != null)
            {
                call.Body = form.data;
                if (GetHeaderValues("Content-Type") == null)
                {
                    foreach (var header in form.headers)
                    {
                        call.Headers.Add(new KeyValuePair<string, string>(header.Key, header.Value));
                    }
                }
            }
            State = HTTPRequestStates.Queued;
            sending = WebTransport.Start(call);
            Player.Track(sending);
            NetworkPump.Add(this);
            return this;
        }

        public void Abort()
        {
            if (call != null && !IsDone)
            {
                call.Abort.Cancel();
            }
        }

        object IEnumerator.Current
        {
            get { return null; }
        }

        bool IEnumerator.MoveNext()
        {
            return State < HTTPRequestStates.Finished;
        }

        void IEnumerator.Reset()
        {
            throw new NotImplementedException();
        }

        bool INetworkJob.Step()
        {
            if (IsDone)
            {
                return true;
            }
            if (call.Abort.IsCancellationRequested)
            {
                sending.ContinueWith(t => t.Result.Close());
                End(HTTPRequestStates.Aborted, new Exception(WebTransport.AbortError));
                return true;
            }
            if (reply == null)
            {
                return Answer();
            }
            return Stream();
        }

        bool Answer()
        {
            if (!sending.IsCompleted)
            {
                return false;
            }
            reply = sending.Result;
            if (reply.Note != null)
            {
                Debug.Log(reply.Note);
            }
            if (reply.Failure != WebFailure.None)
            {
                HTTPRequestStates state = HTTPRequestStates.Error;
                if (reply.Failure == WebFailure.Aborted)
                {
                    state = HTTPRequestStates.Aborted;
                }
                else if (reply.Failure == WebFailure.Timeout)
                {
                    state = reply.ConnectTimedOut ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.TimedOut;
                }
                End(state, reply.Exception);
                return true;
            }
            Response = new HTTPResponse(reply);
            if (reply.BodyStream != null)
            {
                // Only streamed requests pass through Processing here, and a buffered one goes
                // straight from Queued to a final state, whereas BestHTTP marks every request
                // Processing once a connection starts handling it.
                State = HTTPRequestStates.Processing;
                Read();
                return false;
            }
            long length = reply.Body == null ? 0 : reply.Body.Length;
            // A buffered body reports progress only once, with the full length, after everything
            // has arrived; BestHTTP reports progress repeatedly as the download proceeds.
            Progress(length, length);
            End(HTTPRequestStates.Finished, null);
            return true;
        }

        bool Stream()
        {
            if (!reading.IsCompleted)
            {
                return false;
            }
            if (!reading.IsCompletedSuccessfully)
            {
                reply.Close();
                End(HTTPRequestStates.Error, reading.Exception == null ? new Exception(WebTransport.ConnectError) : reading.Exception.GetBaseException());
                return true;
            }
            byte[] chunk = reading.Result;
            int size = Math.Max(1, StreamFragmentSize);
            for (int at = 0; at < chunk.Length; at += size)
            {
                var fragment = new byte[Math.Min(size, chunk.Length - at)];
                Buffer.BlockCopy(chunk, at, fragment, 0, fragment.Length);
                Response.AddFragment(fragment);
            }
            downloaded += chunk.Length;
            if (chunk.Length > 0)
            {
                Progress(downloaded, Math.Max(0, reply.Length));
            }
            if (chunk.Length < size * FragmentsPerFrame)
            {
                reply.Close();
                Response.IsStreamingFinished = true;
                End(HTTPRequestStates.Finished, null);
                return true;
            }
            Raise();
            if (IsDone)
            {
                return true;
            }
            Read();
            return false;
        }

        void Read()
        {
            reading = WebTransport.ReadChunk(reply, Math.Max(1, StreamFragmentSize) * FragmentsPerFrame, call.Abort.Token);
            Player.Track(reading);
        }

        void Progress(long done, long length)
        {
            if (OnProgress == null)
            {
                return;
            }
            try
            {
                OnProgress(this, done, length);
            }
            catch (Exception e)
            {
                Player.LogException(e);
            }
        }

        void End(HTTPRequestStates state, Exception e)
        {
            State = state;
            Exception = e;
            if (state != HTTPRequestStates.Finished)
            {
                Response = null;
            }
            Raise();
        }

        void Raise()
        {
            if (Callback == null)
            {
                return;
            }
            try
            {
                Callback(this, Response);
            }
            catch (Exception e)
            {
                Player.LogException(e);
            }
        }
    }
}
