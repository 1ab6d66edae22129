// Stand-in for Unity's download and upload handlers: keep the body, decode text, write files.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        byte[] bytes;
        string contentType;

        public bool isDone { get; private set; }

        public string error { get; protected set; }

        public byte[] data
        {
            get { return GetData(); }
        }

        public string text
        {
            get { return GetText(); }
        }

        protected virtual byte[] GetData()
        {
            return bytes;
        }

        protected virtual string GetText()
        {
            byte[] d = GetData();
            if (d == null || d.Length == 0)
            {
                return "";
            }
            return TextEncoding(contentType).GetString(d);
        }

        /// <summary>Called once with the whole body when the response has arrived.</summary>
        protected virtual void CompleteContent()
        {
        }

        /// <summary>
        /// Unity hands the body to a handler in pieces as it arrives, but this stub passes it once,
        /// whole, after the response has finished.
        /// </summary>
        internal void Receive(byte[] body, string type)
        {
            bytes = body;
            contentType = type;
            CompleteContent();
            isDone = true;
        }

        internal byte[] Body
        {
            get { return bytes; }
        }

        internal static Encoding TextEncoding(string contentType)
        {
            if (contentType != null)
            {
                int at = contentType.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                if (at >= 0)
                {
                    string name = contentType.Substring(at + 8).Split(';')[0].Trim().Trim('"');
                    try
                    {
                        return Encoding.GetEncoding(name);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
            return Encoding.UTF8;
        }

        public virtual void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        readonly bool append;

        public DownloadHandlerFile(string path) : this(path, false)
        {
        }

        public DownloadHandlerFile(string path, bool append)
        {
            this.path = path;
            this.append = append;
        }

        protected override byte[] GetData()
        {
            return null;
        }

        protected override string GetText()
        {
            return null;
        }

        /// <summary>
        /// The file is written only once the whole body is in, while Unity's DownloadHandlerFile
        /// writes bytes to disk as they arrive.
        /// </summary>
        protected override void CompleteContent()
        {
            try
            {
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                using (var file = new FileStream(path, append ? FileMode.Append : FileMode.Create))
                {
                    byte[] body = Body ?? new byte[0];
                    file.Write(body, 0, body.Length);
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }

        public string contentType { get; set; }

        public float progress { get; internal set; }

        public virtual void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
