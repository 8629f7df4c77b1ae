// Stand-in for the report server: an HTTP listener on 127.0.0.1 that prints each report and checks its HMAC-SHA1 signature
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace StandIns
{
    public class Report
    {
        public Dictionary<string, string> Fields;
        public bool SignatureValid;
    }

    public static class ReportLogger
    {
        private static readonly List<Report> _reports = new List<Report>();
        private static HttpListener _listener;

        // Setting LOGGER_PORT.
        public static int Port
        {
            get { return int.Parse(Settings.Get("LOGGER_PORT", "18765")); }
        }

        public static Report[] Reports
        {
            get { lock (_reports) { return _reports.ToArray(); } }
        }

        public static void Start()
        {
            if (_listener != null)
            {
                return;
            }
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            _listener.Start();
            HttpListener listener = _listener;
            // A thread of its own: the blocking loop must not hold one of the thread pool's few threads.
            Task.Factory.StartNew(() => Serve(listener), TaskCreationOptions.LongRunning);
        }

        public static void Stop()
        {
            if (_listener != null)
            {
                _listener.Close();
                _listener = null;
            }
        }

        public static void Clear()
        {
            lock (_reports)
            {
                _reports.Clear();
            }
        }

        // The signature: lowercase hex HMAC-SHA1, under the config's key, of the fields other than
        // "sign" sorted by key as "k=v&k=v" (values unescaped).
        public static string Sign(IDictionary<string, string> fields, string key)
        {
            string text = string.Join("&", fields.Where(f => f.Key != "sign").OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Key + "=" + f.Value));
            return Convert.ToHexStringLower(HMACSHA1.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(text)));
        }

        private static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                Dictionary<string, string> fields = new Dictionary<string, string>();
                foreach (string pair in (context.Request.Url.Query.TrimStart('?') + "&" + body).Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = pair.Split('=', 2);
                    fields[Unescape(kv[0])] = kv.Length > 1 ? Unescape(kv[1]) : "";
                }
                string sign;
                Report report = new Report
                {
                    Fields = fields,
                    SignatureValid = fields.TryGetValue("sign", out sign) && sign == Sign(fields, com.mj.govrpro.unity.UnityConfig.getHmasha1Key())
                };
                Console.WriteLine("[logger] " + string.Join(" ", fields.Select(f => f.Key + "=" + f.Value)) + (report.SignatureValid ? " (signature ok)" : " (BAD SIGNATURE)"));
                lock (_reports)
                {
                    _reports.Add(report);
                }
                context.Response.StatusCode = 200;
                context.Response.Close(Encoding.UTF8.GetBytes("ok"), false);
            }
        }

        private static string Unescape(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
