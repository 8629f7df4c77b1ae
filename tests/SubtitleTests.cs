/*
 * Tests the shared SubTitleUtils instance: building its track list from the player's JSON and from
 * side subtitle files beside a local movie, then reading cue text through a player. The instance
 * keeps its list between calls, so each test first replaces or clears it with parseSubtitle.
 */
using System.IO;
using System.Linq;
using AlvoMex;
using UnityEngine;
using Xunit;

public class SubtitleTests
{
    [Fact]
    public void ParseSubtitleListsNoneThenTracks()
    {
        SubTitleUtils s = SubTitleUtils.Instance;
        s.parseSubtitle("{\"Subtitle\":[{\"names\":\"English\",\"language\":\"eng\"},{\"names\":\"\",\"language\":\"chi\"},{\"names\":\"\",\"language\":\"\"}]}");

        // Entry 0 is the fixed no-subtitle entry. A track with an empty name falls back to its
        // language, and one with neither falls back to its index in the array, which is "2" for
        // the third track.
        Assert.Equal(new[] { "无字幕", "English", "chi", "2" }, s.GetSubTitleList().Select(d => d.name));
        // Tracks from the JSON carry no file path.
        Assert.Equal("", s.GetSubTitleList()[2].path);
        // Input that is not track JSON leaves only the fixed entry.
        s.parseSubtitle("NULL");
        Assert.Single(s.GetSubTitleList());
    }

    [Fact]
    public void AddSubtitlePlugFindsSideSrtAndItsTextByPosition()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string movie = Path.Combine(dir, "movie.mp4");
        File.WriteAllBytes(movie, new byte[8]);
        string srt = Path.Combine(dir, "movie.en.srt");
        File.WriteAllText(srt, "1\n00:00:00,000 --> 00:00:02,000\nHello\n\n2\n00:00:03,000 --> 00:00:04,000\nBye\n");
        File.WriteAllText(Path.Combine(dir, "other.srt"), "");
        File.WriteAllText(Path.Combine(dir, "movie.txt"), "");
        SubTitleUtils s = SubTitleUtils.Instance;
        // Clears tracks left by other tests, since the instance is shared.
        s.parseSubtitle(null);

        // A remote URL adds no side files.
        s.addSubtitlePlug("http://host/movie.mp4");
        Assert.Single(s.GetSubTitleList());
        s.addSubtitlePlug(movie);
        // Only movie.en.srt is added: other.srt has another base name, and movie.txt has the wrong
        // extension.
        Assert.Equal(new[] { "无字幕", srt }, s.GetSubTitleList().Select(d => d.path));

        // The decoder stand-in reads the chosen side file's text at its position (0 ms).
        AndroidJavaObject player = new AndroidJavaClass("com.storm.smart.play.call.PlayerWithoutSurfaceFactory").CallStatic<AndroidJavaObject>("createPlayer", null, 2);
        // Index 0, the no-subtitle entry, yields empty text.
        Assert.Equal("", s.getSubTitleText(player));
        s.setSubTitleIndex(player, 1);
        // Position 0 ms falls in the first cue, 00:00:00,000 to 00:00:02,000, so its text is
        // returned.
        Assert.Equal("Hello", s.getSubTitleText(player));
        player.Call("release");
        Directory.Delete(dir, true);
    }
}
