// Stand-in for the Unity engine's WWW and WWWForm: file:// URLs are read from disk at once,
// http(s):// URLs are fetched with HttpClient on a background task (POST, multipart, with a form).
// The setting TA_HOSTS ("name=address[:port];...", e.g. www.dorverix.example=127.0.0.1:8040) points
// the hosts it names at this machine's stand-in servers; other URLs go out as written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<(string field, byte[] data, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            files.Add((fieldName, contents, fileName, mimeType));
        }

        internal HttpContent ToContent()
        {
            MultipartFormDataContent content = new MultipartFormDataContent();
            foreach (var f in files)
            {
                ByteArrayContent part = new ByteArrayContent(f.data);
                part.Headers.ContentType = MediaTypeHeaderValue.Parse(f.mimeType ?? "application/octet-stream");
                content.Add(part, f.field, f.fileName ?? f.field + ".dat");
            }
            return content;
        }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task<byte[]> request;
        string failure;
        AssetBundle bundle;
        bool bundleRead;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) request = Task.FromResult(ReadFile(url));
            else request = Fetch(MapHost(url), form, cancel.Token);
        }

        // The URL with its host replaced by the address TA_HOSTS gives that host, if any.
        static string MapHost(string address)
        {
            int start = address.IndexOf("://", StringComparison.Ordinal) + 3;
            if (start < 3) return address;
            int end = address.IndexOfAny(new[] { '/', '?', '#' }, start);
            if (end < 0) end = address.Length;
            string host = address.Substring(start, end - start).Split(':')[0];
            foreach (string entry in (Environment.GetEnvironmentVariable("TA_HOSTS") ?? "").Split(';'))
            {
                int eq = entry.IndexOf('=');
                if (eq > 0 && string.Equals(entry.Substring(0, eq), host, StringComparison.OrdinalIgnoreCase))
                    return address.Substring(0, start) + entry.Substring(eq + 1) + address.Substring(end);
            }
            return address;
        }

        public string url { get; private set; }
        public bool isDone { get { return request.IsCompleted; } }

        // Null while loading and on success; the failure otherwise (HTTP status 400 and above included).
        public string error { get { return isDone ? failure : null; } }

        public byte[] bytes { get { return isDone ? request.Result : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public string data { get { return text; } }

        // The body read as a bundle; null when it is not one.
        public AssetBundle assetBundle
        {
            get
            {
                if (!bundleRead && isDone) { bundleRead = true; bundle = AssetBundle.FromText(text); }
                return bundle;
            }
        }

        public void Dispose() { cancel.Cancel(); }

        // Like Unity: escaped as URL data, with spaces as '+'.
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }

        byte[] ReadFile(string fileUrl)
        {
            string path = Uri.TryCreate(fileUrl, UriKind.Absolute, out Uri u) && u.IsFile ? u.LocalPath : fileUrl.Substring(7);
            try { return File.ReadAllBytes(path); }
            catch (Exception e) { failure = e.Message; return new byte[0]; }
        }

        async Task<byte[]> Fetch(string address, WWWForm form, CancellationToken token)
        {
            await Task.Yield();
            try
            {
                using (HttpResponseMessage response = form == null
                    ? await client.GetAsync(address, token)
                    : await client.PostAsync(address, form.ToContent(), token))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(token);
                    if ((int)response.StatusCode >= 400) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    return body;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
                return new byte[0];
            }
        }
    }
}
