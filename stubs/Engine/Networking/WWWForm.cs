// Stand-in for Unity's WWWForm: url-encoded form data, multipart once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> names = new List<string>();
        readonly List<byte[]> values = new List<byte[]>();
        readonly List<string> fileNames = new List<string>();
        readonly List<string> types = new List<string>();
        readonly string boundary = Guid.NewGuid().ToString("N");
        bool containsFiles;

        public void AddField(string fieldName, string value)
        {
            AddField(fieldName, value, Encoding.UTF8);
        }

        public void AddField(string fieldName, string value, Encoding e)
        {
            names.Add(fieldName);
            fileNames.Add(null);
            values.Add(e.GetBytes(value));
            types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            AddBinaryData(fieldName, contents, null, null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            AddBinaryData(fieldName, contents, fileName, null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            containsFiles = true;
            names.Add(fieldName);
            fileNames.Add(fileName ?? fieldName + ".dat");
            values.Add(contents);
            types.Add(mimeType ?? "application/octet-stream");
        }

        /// <summary>A new dictionary on each call, holding the form's Content-Type.</summary>
        public Dictionary<string, string> headers
        {
            get
            {
                var result = new Dictionary<string, string>();
                if (containsFiles)
                {
                    result["Content-Type"] = "multipart/form-data; boundary=\"" + boundary + "\"";
                }
                else
                {
                    result["Content-Type"] = "application/x-www-form-urlencoded";
                }
                return result;
            }
        }

        public byte[] data
        {
            get { return containsFiles ? Multipart() : UrlEncoded(); }
        }

        byte[] UrlEncoded()
        {
            var body = new MemoryStream();
            for (int i = 0; i < names.Count; i++)
            {
                if (i > 0)
                {
                    body.WriteByte((byte)'&');
                }
                Write(body, Escape(Encoding.UTF8.GetBytes(names[i])));
                body.WriteByte((byte)'=');
                Write(body, Escape(values[i]));
            }
            return body.ToArray();
        }

        byte[] Multipart()
        {
            var body = new MemoryStream();
            for (int i = 0; i < names.Count; i++)
            {
                var part = new StringBuilder();
                part.Append("--").Append(boundary).Append("\r\n");
                part.Append("Content-Type: ").Append(types[i]).Append("\r\n");
                part.Append("Content-disposition: form-data; name=\"").Append(names[i]).Append('"');
                if (fileNames[i] != null)
                {
                    part.Append("; filename=\"").Append(fileNames[i]).Append('"');
                }
                part.Append("\r\n\r\n");
                Write(body, Encoding.UTF8.GetBytes(part.ToString()));
                Write(body, values[i]);
                Write(body, Encoding.UTF8.GetBytes("\r\n"));
            }
            Write(body, Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
            return body.ToArray();
        }

        static void Write(MemoryStream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Percent-escapes every byte outside letters, digits and "-_.~"; a space becomes '+'.</summary>
        internal static byte[] Escape(byte[] raw)
        {
            const string hex = "0123456789ABCDEF";
            var escaped = new MemoryStream();
            foreach (byte b in raw)
            {
                bool plain = (b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z') || (b >= '0' && b <= '9') || b == '-' || b == '_' || b == '.' || b == '~';
                if (plain)
                {
                    escaped.WriteByte(b);
                }
                else if (b == ' ')
                {
                    escaped.WriteByte((byte)'+');
                }
                else
                {
                    escaped.WriteByte((byte)'%');
                    escaped.WriteByte((byte)hex[b >> 4]);
                    escaped.WriteByte((byte)hex[b & 15]);
                }
            }
            return escaped.ToArray();
        }
    }
}
