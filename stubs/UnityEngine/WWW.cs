// Stand-in for the Unity engine: WWW and WWWForm (http(s) over HttpClient in the background; a plain path or file:// reads the file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<string> _fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value));
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", _fields)); }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    /// <summary>
    /// GET, or POST when there is post data. A coroutine waits on it until isDone.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private byte[] _bytes = new byte[0];
        private string _error;
        private volatile bool _done;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                Task.Run(() => Send(postData, headers));
                return;
            }
            string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            try
            {
                _bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            _done = true;
        }

        public string url { get; private set; }
        public string error { get { return _done ? _error : null; } }
        public byte[] bytes { get { return _done ? _bytes : new byte[0]; } }
        public override bool keepWaiting { get { return !_done; } }

        private async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    if (headers == null || !headers.Keys.Any(k => k.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)))
                    {
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                }
                foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
                {
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    {
                        request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using HttpResponseMessage response = await Client.SendAsync(request, _cancel.Token);
                _bytes = await response.Content.ReadAsByteArrayAsync(_cancel.Token);
                if (!response.IsSuccessStatusCode)
                {
                    _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            _done = true;
        }

        // Aborts a request still running.
        public void Dispose()
        {
            _cancel.Cancel();
        }

        // %XX escapes and '+' (space) decoded.
        public static string UnEscapeURL(string s)
        {
            return WebUtility.UrlDecode(s);
        }
    }
}
