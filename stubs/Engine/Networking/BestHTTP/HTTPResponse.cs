// Stand-in for BestHTTP's HTTPResponse: status, headers, body as bytes or text, streamed fragments.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace BestHTTP
{
    public class HTTPResponse
    {
        List<byte[]> fragments;
        string text;

        internal HTTPResponse(WebReply reply)
        {
            // Always 1.1 here, whatever protocol version the server answered with, while BestHTTP
            // reads these from the response's status line.
            VersionMajor = 1;
            VersionMinor = 1;
            StatusCode = (int)reply.Status;
            Message = reply.Reason;
            Headers = reply.Headers;
            Data = reply.Body;
            IsStreamed = reply.BodyStream != null;
        }

        public int VersionMajor { get; private set; }

        public int VersionMinor { get; private set; }

        public int StatusCode { get; private set; }

        public string Message { get; private set; }

        public bool IsSuccess
        {
            get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
        }

        public Dictionary<string, List<string>> Headers { get; private set; }

        public byte[] Data { get; private set; }

        public string DataAsText
        {
            get
            {
                if (Data == null)
                {
                    return string.Empty;
                }
                if (text == null)
                {
                    text = DownloadHandler.TextEncoding(GetFirstHeaderValue("content-type")).GetString(Data);
                }
                return text;
            }
        }

        public bool IsStreamed { get; private set; }

        public bool IsStreamingFinished { get; internal set; }

        public List<string> GetHeaderValues(string name)
        {
            List<string> values;
            if (name == null || Headers == null || !Headers.TryGetValue(name, out values) || values.Count == 0)
            {
                return null;
            }
            return values;
        }

        public string GetFirstHeaderValue(string name)
        {
            List<string> values = GetHeaderValues(name);
            return values == null ? null : values[0];
        }

        /// <summary>The fragments that arrived since the last call, or null when there are none.</summary>
        public List<byte[]> GetStreamedFragments()
        {
            List<byte[]> result = fragments;
            fragments = null;
            return result;
        }

        internal void AddFragment(byte[] fragment)
        {
            if (fragments == null)
            {
                fragments = new List<byte[]>();
            }
            fragments.Add(fragment);
        }
    }
}
