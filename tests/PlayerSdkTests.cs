/*
 * Exercises player SDK parts on their own: BFEditorPlayer's callbacks, BraneTroManager creating
 * its decoder, and VideoPlayEventArgs parsing the host's launch JSON. xUnit builds a new instance
 * for each test, so the constructor resets the engine every time.
 */
using System;
using System.Collections.Generic;
using AlvoMex;
using UnityEngine;
using Xunit;

public class PlayerSdkTests
{
    public PlayerSdkTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void PlayerUpdateFiresReadyOnceAndSubtitleForInfo1023()
    {
        var player = new GameObject("player").AddComponent<BFEditorPlayer>();
        int ready = 0, subtitles = 0;
        var infos = new List<int>();
        player.OnReadyCallBack = () => ready++;
        player.OnSubtitleCallBack = () => subtitles++;
        player.OnInfoCallBack = (code, param) => infos.Add(code);

        // Running 0.1 s spans several frames in the READY state, and ready must still be 1, so the
        // callback fires only once.
        player.CurrentState = IBPlayer.MEDIAPLAYER_STATE.READY;
        Engine.Run(0.1f);
        // Code 701 never reaches OnInfoCallBack, while 1023 is forwarded and also raises the
        // subtitle callback.
        player.OnInfo(701, null);
        player.OnInfo(1023, "tracks");
        Engine.Step();

        Assert.Equal(1, ready);
        Assert.Equal(1, subtitles);
        Assert.Equal(new[] { 1023 }, infos);
    }

    [Fact]
    public void ManagerPlacedInTheScenePlaysThroughAControllerUnderIt()
    {
        var manager = new GameObject("Player").AddComponent<BraneTroManager>();

        // The file does not exist; the test only checks that the CPU player created by Play is
        // parented under the manager's transform.
        BraneTroManager.Instance.Play(BraneTroType.CPU_PLAYER, "missing.mp4");

        Assert.Equal(manager.transform, UnityEngine.Object.FindObjectOfType<BFCPUPlayer>().transform.parent);
    }

    [Fact]
    public void LaunchJsonBuildsPlayRequestAndMissingKeyThrows()
    {
        string json = "{\"key_video_url\":\"file:///sdcard/a%20b.mp4\",\"key_video_name\":\"a b.mp4\",\"key_video_position\":\"1500\","
            + "\"key_video_online\":\"false\",\"key_video_ispanorama\":\"true\",\"key_isoutside\":\"true\",\"key_language\":\"3\"}";

        var args = new VideoPlayEventArgs(json);

        Assert.Equal("Play", args.Name);
        Assert.Equal("file:///sdcard/a%20b.mp4", args.Path);
        // The position arrives as the string "1500" and is parsed into the integer StartTime.
        Assert.Equal(1500, args.StartTime);
        Assert.True(args.IsPanorama);
        Assert.False(args.IsOnline);
        // The language code "3" maps to Japanese.
        Assert.Equal(Languages.Japanese, args.Language);
        // Renaming key_language removes the key, and the constructor throws.
        Assert.ThrowsAny<Exception>(() => new VideoPlayEventArgs(json.Replace("\"key_language\"", "\"other\"")));
    }
}
