// Stand-in for the decoder SDK (Java): PlayCheckUtil, PlayerWithoutSurfaceFactory and its player, which reads the MP4 header and plays by the frame clock
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace com.storm.smart.play.utils
{
    public static class PlayCheckUtil
    {
        public static void checkLibs(object activity, object listener)
        {
        }

        public static void setSupportLeftEye(bool support)
        {
        }
    }
}

namespace com.storm.smart.play.call
{
    // The Java listener interface; its calls reach an AndroidJavaProxy through Invoke.
    public interface VelnelorPlayerListener
    {
    }

    public static class PlayerWithoutSurfaceFactory
    {
        // type: 1 GPU, 2 CPU, 3 GPU+ (hardware decoding with the phone's encoder).
        public static PlayerWithoutSurface createPlayer(object activity, int type)
        {
            return new PlayerWithoutSurface(type);
        }
    }

    public class PlayerWithoutSurface
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        private static readonly string[] HardwareCodecs = { "avc1", "avc3", "hvc1", "hev1" };
        public readonly int Type;
        private AndroidJavaProxy _listener;
        private readonly Queue<(string method, object[] args)> _events = new Queue<(string, object[])>();
        private Mp4Header _header;
        private double _position;
        private bool _playing, _completed, _infoSent, _p2p, _failed;
        private long _fileLength;

        // An http source is downloaded whole to a temp file; playback can't pass what has arrived.
        private string _tempFile;
        private long _received = -1, _total;
        private volatile bool _downloaded, _downloadFailed;
        private CancellationTokenSource _cancel;

        private bool _subOn;
        private int _subType;
        private List<(int from, int to, string text)> _cues;

        internal PlayerWithoutSurface(int type)
        {
            Type = type;
            Engine.Updated += Tick;
            Engine.WorldReset += release;
        }

        public void setListener(AndroidJavaProxy listener)
        {
            _listener = listener;
        }

        public bool setVideoPath(string path, int start)
        {
            _header = null;
            try
            {
                _header = path.StartsWith("http://") ? OpenHttp(path) : OpenFile(path);
            }
            catch (Exception e)
            {
                Debug.Log("decoder: " + e.Message);
            }
            // The hardware decoders (GPU, GPU+) know only H.264/H.265; the CPU one decodes any codec.
            if (_header != null && Type != 2 && !HardwareCodecs.Contains(_header.Codec))
            {
                Debug.Log("decoder: no hardware decoder for " + _header.Codec);
                _header = null;
            }
            if (_header == null)
            {
                return false;
            }
            _position = Math.Clamp(start, 0, _header.Duration);
            Post("onPrepared");
            return true;
        }

        private Mp4Header OpenFile(string path)
        {
            // qstp:// is the stream the P2P proxy serves.
            _p2p = path.StartsWith("qstp://");
            path = _p2p ? com.storm.smart.core.P2PProxy.ServedFile : path.Replace("file://", "");
            using (FileStream fs = File.OpenRead(path))
            {
                _fileLength = fs.Length;
                return Mp4Header.Read(fs, fs.Length);
            }
        }

        private Mp4Header OpenHttp(string url)
        {
            HttpResponseMessage response = Http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).Result;
            response.EnsureSuccessStatusCode();
            _total = response.Content.Headers.ContentLength ?? -1;
            _tempFile = Path.GetTempFileName();
            _received = 0;
            _cancel = new CancellationTokenSource();
            Task.Run(() => Download(response, _cancel.Token));
            DateTime deadline = DateTime.UtcNow.AddSeconds(15);
            while (true)
            {
                bool done = _downloaded;
                using (FileStream fs = new FileStream(_tempFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    Mp4Header header = Mp4Header.Read(fs, Interlocked.Read(ref _received));
                    if (header != null || done || DateTime.UtcNow > deadline)
                    {
                        return header;
                    }
                }
                Thread.Sleep(10);
            }
        }

        private async Task Download(HttpResponseMessage response, CancellationToken token)
        {
            try
            {
                using (Stream body = await response.Content.ReadAsStreamAsync(token))
                using (FileStream fs = new FileStream(_tempFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                {
                    byte[] buffer = new byte[65536];
                    int n;
                    while ((n = await body.ReadAsync(buffer, token)) > 0)
                    {
                        fs.Write(buffer, 0, n);
                        fs.Flush();
                        Interlocked.Add(ref _received, n);
                    }
                }
            }
            catch (Exception)
            {
                _downloadFailed = !token.IsCancellationRequested;
            }
            _downloaded = true;
        }

        // How far playback can go, in ms: all of a file, the downloaded share of an http stream.
        private double Buffered()
        {
            if (_tempFile == null || _downloaded)
            {
                return _header.Duration;
            }
            return _total > 0 ? (double)_header.Duration * Interlocked.Read(ref _received) / _total : 0;
        }

        private void Post(string method, params object[] args)
        {
            _events.Enqueue((method, new object[] { this }.Concat(args).ToArray()));
        }

        // Each frame on the main thread: deliver events, advance the clock.
        private void Tick()
        {
            while (_events.Count > 0 && _listener != null)
            {
                (string method, object[] args) e = _events.Dequeue();
                _listener.Invoke(e.method, e.args);
            }
            if (_downloadFailed && !_failed)
            {
                // The connection broke off: a network error.
                _failed = true;
                _playing = false;
                _listener.Invoke("onError", new object[] { this, -1004 });
            }
            if (!_playing || _completed)
            {
                return;
            }
            _position = Math.Max(_position, Math.Min(_position + Time.deltaTime * 1000.0, Buffered()));
            if (_p2p && _header.Duration > 0)
            {
                com.storm.smart.core.P2PProxy.Served = (long)(_fileLength * _position / _header.Duration);
            }
            if (_position >= _header.Duration)
            {
                _completed = true;
                _playing = false;
                _listener.Invoke("onCompletion", new object[] { this });
            }
        }

        public void start()
        {
            if (_header == null)
            {
                return;
            }
            _playing = true;
            if (!_infoSent)
            {
                // Info 1023: the embedded subtitle tracks, once playback is under way.
                _infoSent = true;
                string json = System.Text.Json.JsonSerializer.Serialize(new { Subtitle = _header.Subtitles.Select(t => new { names = t[0], language = t[1] }) });
                Post("onInfo", 1023, json);
            }
        }

        public void pause()
        {
            _playing = false;
        }

        public void stop()
        {
            _playing = false;
        }

        public void release()
        {
            stop();
            Engine.Updated -= Tick;
            Engine.WorldReset -= release;
            _events.Clear();
            if (_cancel != null)
            {
                _cancel.Cancel();
                File.Delete(_tempFile);
            }
        }

        public void seekTo(int ms)
        {
            if (_header == null)
            {
                return;
            }
            _position = Math.Clamp(ms, 0, _header.Duration);
            _completed = false;
            Post("onSeekToComplete");
        }

        public int getCurrentPosition()
        {
            return (int)_position;
        }

        public int getDuration()
        {
            return _header == null ? 0 : _header.Duration;
        }

        public int getVideoWidth()
        {
            return _header == null ? 0 : _header.Width;
        }

        public int getVideoHeight()
        {
            return _header == null ? 0 : _header.Height;
        }

        public void setSurface(IntPtr surface)
        {
        }

        // Subtitles: embedded tracks are type 0 (listed only, not decoded), a side .srt file type 1.
        public void disableSub()
        {
            _cues = null;
        }

        public void setSubTitle(bool on)
        {
            _subOn = on;
        }

        public void setSubTitleType(int type)
        {
            _subType = type;
        }

        public bool setSubTitleIndex(int index)
        {
            return index >= 0 && (_subType == 1 || _header != null && index < _header.Subtitles.Count);
        }

        // The position among side files of an entry in the app's list (none, embedded..., side...).
        public int getSubTitlePlugList(int listIndex)
        {
            return listIndex - 1 - (_header == null ? 0 : _header.Subtitles.Count);
        }

        public bool setSubTitleFilePath(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            _cues = new List<(int, int, string)>();
            foreach (string block in File.ReadAllText(path).Replace("\r", "").Split("\n\n", StringSplitOptions.RemoveEmptyEntries))
            {
                string[] lines = block.Trim('\n').Split('\n');
                int t = Array.FindIndex(lines, l => l.Contains("-->"));
                if (t >= 0)
                {
                    string[] times = lines[t].Split("-->");
                    _cues.Add((Ms(times[0]), Ms(times[1]), string.Join("\n", lines.Skip(t + 1))));
                }
            }
            return true;
        }

        private static int Ms(string time)
        {
            return (int)TimeSpan.ParseExact(time.Trim().Substring(0, 12).Replace('.', ','), @"hh\:mm\:ss\,fff", CultureInfo.InvariantCulture).TotalMilliseconds;
        }

        public bool hasSubTitle()
        {
            return _subOn && _subType == 1 && _cues != null;
        }

        // The side file's text at the current position; empty between cues.
        public string readSubInfo()
        {
            int now = (int)_position;
            return _cues.Where(c => c.from <= now && now < c.to).Select(c => c.text).FirstOrDefault() ?? "";
        }

        public int DisableSub(int type, int flag)
        {
            _subOn = false;
            return 0;
        }

        public int OpenPlugSub(string path)
        {
            _subOn = setSubTitleFilePath(path);
            return _subOn ? 0 : -1;
        }
    }
}
