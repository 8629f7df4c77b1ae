/*
 * Checks that the tween-driven Basics and Sequences components move their transforms over
 * simulated engine time, and that PlayerData's language setting and the localization manager stay
 * in step. Each test starts with Engine.Reset so objects and time from an earlier test do not
 * carry over. Engine.Run then advances the clock by the given seconds.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    private static void Near(Vector3 expected, Vector3 actual)
    {
        // A Distance under 0.01 absorbs float rounding from eased interpolation, and the message
        // prints both vectors when it fails.
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + " got " + actual);
    }

    [Fact]
    public void BasicsMovesCubeAToStartPlusOffsetAndBack()
    {
        Engine.Reset();
        var basics = new GameObject("basics").AddComponent<Basics>();
        basics.cubeA = new GameObject("cubeA").transform;
        basics.cubeB = new GameObject("cubeB").transform;
        Vector3 start = new Vector3(1, 0, 3);
        basics.cubeA.position = start;
        Vector3 end = start + new Vector3(-2, 2, 0);

        // With start (1,0,3) and offset (-2,2,0), the end is (-1,2,3); halfway through a 1 s move,
        // x must lie strictly between -1 and 1 and y between 0.1 and 1.9.
        Engine.Run(0.5f);
        Vector3 half = basics.cubeA.position;
        Assert.True(half.y > 0.1f && half.y < 1.9f && half.x < start.x && half.x > end.x);
        Engine.Run(0.5f);
        Near(end, basics.cubeA.position);
        // cubeB starts at the origin, so after the move it sits at (-2,2,0).
        Near(new Vector3(-2, 2, 0), basics.cubeB.position);
        // One more second brings cubeA back to start and another second sends it to end again, so
        // the movement repeats back and forth, one second each way.
        Engine.Run(1f);
        Near(start, basics.cubeA.position);
        Engine.Run(1f);
        Near(end, basics.cubeA.position);
    }

    [Fact]
    public void SequencesTargetAfterFirstSecondAndAtTheEnd()
    {
        Engine.Reset();
        var sequences = new GameObject("sequences").AddComponent<Sequences>();
        Transform target = new GameObject("target").transform;
        target.position = new Vector3(1, 0, 0);
        sequences.target = target;

        Engine.Run(1f);
        // Rise and turn are done; the relative 2 s move on X (OutQuad, DOTween's default) is at 3/4.
        Near(new Vector3(4, 2, 0), target.position);
        Assert.Equal(135f, target.eulerAngles.y, 1);
        // At 1 s the scale step has not yet changed Y; by 2 s it has reached 0.2.
        Assert.Equal(1f, target.localScale.y, 2);
        Engine.Run(1f);
        // At 2 s the relative X move is complete: 1 + 4 = 5.
        Near(new Vector3(5, 2, 0), target.position);
        Assert.Equal(0.2f, target.localScale.y, 2);

        // Four yoyo loops of 2 s end where the sequence began, and stay there.
        Engine.Run(6f);
        Near(new Vector3(1, 0, 0), target.position);
        Assert.Equal(0f, target.eulerAngles.y, 1);
        Assert.Equal(1f, target.localScale.y, 2);
        Engine.Run(1f);
        Near(new Vector3(1, 0, 0), target.position);
    }

    [Fact]
    public void JapaneseTermsAndUnknownLanguageAsEnglish()
    {
        Engine.Reset();
        // Assigning PlayerData.Lanuage also switches LocalizationManager.CurrentLanguage, and the
        // getter reads the same value back.
        PlayerData.Lanuage = Languages.Japanese;
        Assert.Equal("Japanese", LocalizationManager.CurrentLanguage);
        Assert.Equal(Languages.Japanese, PlayerData.Lanuage);
        Assert.Equal("再試行", LocalizationManager.GetTermTranslation("Retry"));
        Assert.Equal("キューブ", LocalizationManager.GetTermTranslation("Play_Mode_Cube"));
        PlayerData.Lanuage = Languages.SimpleChinese;
        Assert.Equal("播放失败", LocalizationManager.GetTermTranslation("Play_Failed"));

        // Setting a language name the project lacks makes PlayerData report English, and terms
        // resolve to their English text.
        LocalizationManager.CurrentLanguage = "Klingon";
        Assert.Equal(Languages.English, PlayerData.Lanuage);
        Assert.Equal("Retry", LocalizationManager.GetTermTranslation("Retry"));
        // Puts the manager back on English for later tests.
        LocalizationManager.CurrentLanguage = "English";
    }
}
