// Stand-in for Unity's UnityWebRequest: real HTTP over HttpClient; results reach the game on the main thread in a frame.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable, INetworkJob
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";

        readonly List<KeyValuePair<string, string>> requestHeaders = new List<KeyValuePair<string, string>>();
        Dictionary<string, List<string>> responseHeaders;
        UnityWebRequestAsyncOperation operation;
        WebCall call;
        Task<WebReply> task;
        bool local;
        bool done;

        public UnityWebRequest() : this(null, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url) : this(url, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            disposeDownloadHandlerOnDispose = true;
            disposeUploadHandlerOnDispose = true;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public UnityWebRequest(Uri uri) : this(uri == null ? null : uri.ToString())
        {
        }

        public string url { get; set; }

        public Uri uri
        {
            get { return string.IsNullOrEmpty(url) ? null : new Uri(url); }
            set { url = value == null ? null : value.ToString(); }
        }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public bool disposeDownloadHandlerOnDispose { get; set; }

        public bool disposeUploadHandlerOnDispose { get; set; }

        /// <summary>Seconds before the request is given up; 0 waits without limit.</summary>
        public int timeout { get; set; }

        public bool isDone
        {
            get { return done; }
        }

        public bool isModifiable
        {
            get { return task == null; }
        }

        public Result result { get; private set; }

        public bool isNetworkError
        {
            get { return result == Result.ConnectionError; }
        }

        public string error { get; private set; }

        public long responseCode { get; private set; }

        /// <summary>
        /// Only 0 before completion and 1 after it in this stub; Unity's rises as the body arrives.
        /// </summary>
        public float downloadProgress
        {
            get { return done ? 1f : 0f; }
        }

        /// <summary>
        /// Jumps to 1 as soon as the request is started, not as the body goes out as in Unity.
        /// </summary>
        public float uploadProgress
        {
            get { return done || task != null ? 1f : 0f; }
        }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            }
            if (value == null)
            {
                throw new ArgumentException("Cannot set a Request header with a null");
            }
            if (!isModifiable)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent and its request headers cannot be altered");
            }
            requestHeaders.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            requestHeaders.Add(new KeyValuePair<string, string>(name, value));
        }

        public string GetRequestHeader(string name)
        {
            foreach (var header in requestHeaders)
            {
                if (string.Equals(header.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return header.Value;
                }
            }
            return null;
        }

        public string GetResponseHeader(string name)
        {
            List<string> values;
            if (responseHeaders == null || name == null || !responseHeaders.TryGetValue(name, out values))
            {
                return null;
            }
            return string.Join(", ", values);
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            if (responseHeaders == null)
            {
                return null;
            }
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var header in responseHeaders)
            {
                headers[header.Key] = string.Join(", ", header.Value);
            }
            return headers;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (task != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            }
            operation = new UnityWebRequestAsyncOperation(this);
            call = new WebCall { Url = url, Method = string.IsNullOrEmpty(method) ? kHttpVerbGET : method.ToUpperInvariant() };
            call.Headers.AddRange(requestHeaders);
            if (uploadHandler != null && uploadHandler.data != null)
            {
                call.Body = uploadHandler.data;
                if (GetRequestHeader("Content-Type") == null)
                {
                    call.Headers.Add(new KeyValuePair<string, string>("Content-Type", uploadHandler.contentType ?? "application/octet-stream"));
                }
            }
            if (timeout > 0)
            {
                call.Timeout = TimeSpan.FromSeconds(timeout);
            }
            local = url != null && url.TrimStart().StartsWith("file:", StringComparison.OrdinalIgnoreCase);
            task = WebTransport.Start(call);
            Player.Track(task);
            NetworkPump.Add(this);
            return operation;
        }

        public void Abort()
        {
            if (call != null && !done)
            {
                call.Abort.Cancel();
            }
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null)
            {
                downloadHandler.Dispose();
            }
            if (disposeUploadHandlerOnDispose && uploadHandler != null)
            {
                uploadHandler.Dispose();
            }
        }

        /// <summary>A file url is read at once when its result is asked for, as Unity's WWW does.</summary>
        internal bool FinishLocal()
        {
            if (!done && local && task != null)
            {
                task.Wait();
                Publish(task.Result);
            }
            return done;
        }

        bool INetworkJob.Step()
        {
            if (!done)
            {
                if (!task.IsCompleted)
                {
                    return false;
                }
                Publish(task.Result);
            }
            return true;
        }

        void Publish(WebReply reply)
        {
            if (reply.Note != null)
            {
                Debug.Log(reply.Note);
            }
            if (reply.Failure != WebFailure.None)
            {
                result = Result.ConnectionError;
                error = reply.Error;
                responseCode = 0;
            }
            else
            {
                responseCode = reply.Status;
                ReasonPhrase = reply.Reason;
                responseHeaders = reply.Headers;
                byte[] body = reply.Body ?? new byte[0];
                if (downloadHandler != null)
                {
                    downloadHandler.Receive(body, GetResponseHeader("Content-Type"));
                }
                if (reply.Status >= 400)
                {
                    result = Result.ProtocolError;
                    error = "HTTP/1.1 " + reply.Status + " " + reply.Reason;
                }
                else if (downloadHandler != null && downloadHandler.error != null)
                {
                    result = Result.DataProcessingError;
                    error = downloadHandler.error;
                }
                else
                {
                    result = Result.Success;
                }
            }
            reply.Close();
            done = true;
            operation.Finish();
        }

        internal string ReasonPhrase { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Delete(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbDELETE);
        }

        public static UnityWebRequest Head(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbHEAD);
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return Put(uri, Encoding.UTF8.GetBytes(bodyData));
        }

        /// <summary>Posts the string url-escaped, as application/x-www-form-urlencoded.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] data = string.IsNullOrEmpty(postData) ? null : WWWForm.Escape(Encoding.UTF8.GetBytes(postData));
            var upload = new UploadHandlerRaw(data) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            byte[] data = formData == null ? null : formData.data;
            if (data != null && data.Length == 0)
            {
                data = null;
            }
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(data));
            if (formData != null)
            {
                foreach (var header in formData.headers)
                {
                    request.SetRequestHeader(header.Key, header.Value);
                }
            }
            return request;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var form = new WWWForm();
            if (formFields != null)
            {
                foreach (var field in formFields)
                {
                    form.AddField(field.Key, field.Value);
                }
            }
            return Post(uri, form);
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; private set; }

        public override bool isDone
        {
            get { return webRequest.isDone; }
        }

        public override float progress
        {
            get { return webRequest.isDone ? 1f : webRequest.downloadProgress; }
        }

        internal void Finish()
        {
            Complete();
        }
    }
}
