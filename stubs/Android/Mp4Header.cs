// Stand-in for the decoder SDK's demuxer: reads duration, video size and subtitle tracks from an MP4 header (moov)
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace com.storm.smart.play.call
{
    /// <summary>
    /// Scans the top-level boxes within the stream's first length bytes for moov, then walks its
    /// children: mvhd gives the duration in milliseconds, a video track's tkhd and stsd give the
    /// integer part of its 16.16 width and height and its sample entry's four-letter code, and each
    /// sbtl, text or subt track adds its udta name (empty when absent) and its packed three-letter
    /// language. Parse returns null when no video track set a width, and Read returns null on a box
    /// size smaller than its header.
    /// </summary>
    internal class Mp4Header
    {
        public int Duration;
        public int Width;
        public int Height;
        public string Codec;
        public List<string[]> Subtitles = new List<string[]>();

        // The header of the first `length` bytes of the stream; null when moov is not (yet) among them.
        public static Mp4Header Read(Stream s, long length)
        {
            byte[] head = new byte[16];
            for (long pos = 0; pos + 8 <= length;)
            {
                s.Position = pos;
                s.ReadExactly(head, 0, 8);
                long size = U32(head, 0);
                int headSize = 8;
                if (size == 1 && pos + 16 <= length)
                {
                    s.ReadExactly(head, 8, 8);
                    size = (long)U64(head, 8);
                    headSize = 16;
                }
                else if (size == 0)
                {
                    size = length - pos;
                }
                if (size < headSize)
                {
                    return null;
                }
                if (Encoding.ASCII.GetString(head, 4, 4) == "moov")
                {
                    if (pos + size > length)
                    {
                        return null;
                    }
                    byte[] moov = new byte[size - headSize];
                    s.ReadExactly(moov);
                    return Parse(moov);
                }
                pos += size;
            }
            return null;
        }

        private static Mp4Header Parse(byte[] b)
        {
            Mp4Header h = new Mp4Header();
            foreach (int[] box in Boxes(b, 0, b.Length))
            {
                string type = Type(b, box);
                int p = box[0];
                if (type == "mvhd")
                {
                    bool v1 = b[p] == 1;
                    long timescale = U32(b, p + (v1 ? 20 : 12));
                    long duration = v1 ? (long)U64(b, p + 24) : U32(b, p + 16);
                    h.Duration = (int)(duration * 1000 / timescale);
                }
                else if (type == "trak")
                {
                    h.ReadTrack(b, box[0], box[1]);
                }
            }
            // A file with no video track is nothing this decoder can show.
            return h.Width > 0 ? h : null;
        }

        private void ReadTrack(byte[] b, int start, int end)
        {
            int[] hdlr = Find(b, start, end, "mdia", "hdlr");
            string handler = Encoding.ASCII.GetString(b, hdlr[0] + 8, 4);
            if (handler == "vide")
            {
                int[] tkhd = Find(b, start, end, "tkhd");
                int p = tkhd[0] + (b[tkhd[0]] == 1 ? 88 : 76);
                Width = (int)(U32(b, p) >> 16);
                Height = (int)(U32(b, p + 4) >> 16);
                int[] stsd = Find(b, start, end, "mdia", "minf", "stbl", "stsd");
                Codec = Encoding.ASCII.GetString(b, stsd[0] + 12, 4);
            }
            else if (handler == "sbtl" || handler == "text" || handler == "subt")
            {
                int[] mdhd = Find(b, start, end, "mdia", "mdhd");
                int code = b[mdhd[0] + (b[mdhd[0]] == 1 ? 32 : 20)] << 8 | b[mdhd[0] + (b[mdhd[0]] == 1 ? 33 : 21)];
                string language = new string(new[] { (char)((code >> 10 & 31) + 0x60), (char)((code >> 5 & 31) + 0x60), (char)((code & 31) + 0x60) });
                int[] name = Find(b, start, end, "udta", "name");
                Subtitles.Add(new[] { name == null ? "" : Encoding.UTF8.GetString(b, name[0], name[1] - name[0]).TrimEnd('\0'), language });
            }
        }

        // Child boxes of b[start..end) as {payload start, payload end, box start}.
        private static IEnumerable<int[]> Boxes(byte[] b, int start, int end)
        {
            for (int p = start; p + 8 <= end;)
            {
                long size = U32(b, p);
                int headSize = 8;
                if (size == 1)
                {
                    size = (long)U64(b, p + 8);
                    headSize = 16;
                }
                else if (size == 0)
                {
                    size = end - p;
                }
                if (size < headSize || p + size > end)
                {
                    yield break;
                }
                yield return new[] { p + headSize, (int)(p + size), p };
                p += (int)size;
            }
        }

        private static int[] Find(byte[] b, int start, int end, params string[] path)
        {
            foreach (int[] box in Boxes(b, start, end))
            {
                if (Type(b, box) == path[0])
                {
                    return path.Length == 1 ? box : Find(b, box[0], box[1], path[1..]);
                }
            }
            return null;
        }

        private static string Type(byte[] b, int[] box)
        {
            return Encoding.ASCII.GetString(b, box[2] + 4, 4);
        }

        private static long U32(byte[] b, int p)
        {
            return (long)b[p] << 24 | (long)b[p + 1] << 16 | (long)b[p + 2] << 8 | b[p + 3];
        }

        private static ulong U64(byte[] b, int p)
        {
            return (ulong)U32(b, p) << 32 | (ulong)U32(b, p + 4);
        }
    }
}
