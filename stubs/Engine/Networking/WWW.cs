// Stand-in for Unity's legacy WWW: a UnityWebRequest underneath; yields until done; error, text, bytes, textures.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityEngine
{
    public enum AudioType
    {
        UNKNOWN = 0,
        ACC = 1,
        AIFF = 2,
        IT = 10,
        MOD = 12,
        MPEG = 13,
        OGGVORBIS = 14,
        S3M = 17,
        WAV = 20,
        XM = 21,
        XMA = 22,
        VAG = 23,
        AUDIOQUEUE = 24
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url) : this(url, (byte[])null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            if (postData == null)
            {
                request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET, new DownloadHandlerBuffer(), null);
            }
            else
            {
                var upload = new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" };
                request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
            }
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.SetRequestHeader(header.Key, header.Value);
                }
            }
            request.SendWebRequest();
        }

        public override bool keepWaiting
        {
            get { return !request.isDone; }
        }

        public bool isDone
        {
            get { return request.isDone; }
        }

        public string url
        {
            get { return request.url; }
        }

        public float progress
        {
            get { return request.isDone ? 1f : request.downloadProgress; }
        }

        public float uploadProgress
        {
            get { return request.uploadProgress; }
        }

        public long responseCode
        {
            get { return request.responseCode; }
        }

        /// <summary>Null on success; the transport error, or "code reason" for an HTTP status of 400 or more.</summary>
        public string error
        {
            get
            {
                if (!Ready())
                {
                    return null;
                }
                if (request.isNetworkError)
                {
                    return request.error;
                }
                if (request.responseCode >= 400)
                {
                    return request.responseCode + " " + request.ReasonPhrase;
                }
                return null;
            }
        }

        public string text
        {
            get
            {
                if (!Ready() || request.isNetworkError)
                {
                    return "";
                }
                return request.downloadHandler.text;
            }
        }

        public byte[] bytes
        {
            get
            {
                if (!Ready() || request.isNetworkError)
                {
                    return new byte[0];
                }
                return request.downloadHandler.data ?? new byte[0];
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get
            {
                if (!Ready())
                {
                    return new Dictionary<string, string>();
                }
                return request.GetResponseHeaders() ?? new Dictionary<string, string>();
            }
        }

        /// <summary>A new placeholder texture holding the downloaded image on each call (a PNG header gives its size).</summary>
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                if (bytes != null && bytes.Length > 0)
                {
                    tex.LoadImage(bytes);
                }
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            byte[] image = bytes;
            if (texture != null && image.Length > 0)
            {
                texture.LoadImage(image);
            }
        }

        public AudioClip GetAudioClip()
        {
            return GetAudioClip(true, false, AudioType.UNKNOWN);
        }

        public AudioClip GetAudioClip(bool threeD)
        {
            return GetAudioClip(threeD, false, AudioType.UNKNOWN);
        }

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            return GetAudioClip(threeD, stream, AudioType.UNKNOWN);
        }

        /// <summary>A placeholder clip named after the url.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            return new AudioClip { name = System.IO.Path.GetFileNameWithoutExtension(url ?? "") };
        }

        public void Dispose()
        {
            request.Dispose();
        }

        bool Ready()
        {
            return request.isDone || request.FinishLocal();
        }
    }
}
