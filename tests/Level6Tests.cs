/*
 * Drives the sixth level's finish scene through the shared Fixture, which loads scenes, advances
 * time with "wait" commands and replays clicks. It then checks the captured output lines for
 * sounds, scenes and ads. Each test resets the scene through Fixture.Start or StartBehindLock.
 * Sound checks count or order the logged lines rather than inspect audio state. The story test
 * walks the narration line by line, then the next-episode teaser, then the delayed completion and
 * return to the map.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class Level6Tests
{
    /// <summary>
    /// Compares whole trimmed lines, so a sound is not counted inside a longer path. Trim also
    /// drops any trailing '\r' left by splitting on '\n'.
    /// </summary>
    static int Count(string output, string line) => output.Split('\n').Count(l => l.Trim() == line);

    /// <summary>
    /// Looked up on every access rather than cached, so each test reads the instance from the scene
    /// that is currently loaded.
    /// </summary>
    static Level6Story Story => Object.FindObjectOfType<Level6Story>();

    // Starts behind the lock; the lock's offer stays open.
    static System.IO.StringWriter StartBehindLock()
    {
        var output = Fixture.Start("FinishPage");
        Fixture.Run("wait 0.5");
        // StartFinish is called by hand because arriving alone leaves the level locked, as
        // LevelIsLockedOnArrival shows. The half-second wait lets the scene finish loading first.
        FinishPageManager.Instance.StartFinish();
        Fixture.Run("wait 1");
        return output;
    }

    [Fact]
    public void LevelIsLockedOnArrival()
    {
        var output = Fixture.Start("FinishPage");
        Fixture.Run("wait 2");
        // A locked level opens the purchase popup with the all-levels offer, never builds the game
        // view and never plays the first narration.
        Assert.Equal("Unlock all levels", IapPopUp.Instance.txtInfo.text);
        Assert.Null(Host.Find("Canvas/GameView"));
        Assert.DoesNotContain("sound: Vo/story6_01", output.ToString());
    }

    [Fact]
    public void StoryNextEpisodeAndCompletion()
    {
        var output = StartBehindLock();
        Assert.Contains("sound: Vo/story6_01", output.ToString());
        for (int line = 2; line <= 9; line++)
        {
            Fixture.Run("click Canvas/BottomText/Panel/NextLine", "wait 5");
            Assert.Contains("sound: Vo/story6_0" + line, output.ToString());
            // After the seventh line, MiaArmature is active at animation index 8 and StoryArmature
            // is hidden.
            if (line == 7)
            {
                Assert.True(Story.MiaArmature.gameObject.activeSelf);
                Assert.Equal(8f, Story.MiaArmature.animIndex);
                Assert.False(Story.StoryArmature.gameObject.activeSelf);
            }
        }
        // These are totals over the whole narration: seven chalk sounds, one run and two stamps.
        // Count makes any extra playback fail the test.
        Assert.Equal(7, Count(output.ToString(), "sound: Sounds/LV6/chalk"));
        Assert.Equal(1, Count(output.ToString(), "sound: Sounds/LV6/runLV6"));
        Assert.Equal(2, Count(output.ToString(), "sound: Sounds/LV6/stamp"));
        Assert.Null(Host.Find("Canvas/Next"));

        // The click after the last line ends the narration. The Next button appears, SkipBtn goes
        // away, and the bottom text's non-public OnNextClick field is cleared, which is read by
        // reflection.
        Fixture.Run("click Canvas/BottomText/Panel/NextLine", "wait 0.5");
        Assert.NotNull(Host.Find("Canvas/Next"));
        Assert.Null(Host.Find("Canvas/SkipBtn"));
        Assert.Null(typeof(BottomText).GetField("OnNextClick", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Story.bottomText));

        // 2.7 seconds after Next, the teaser background is up and typing has begun. The further
        // 8.5 seconds play next0 to next5 in order, and nextDisplay ends at x = -768 * 5 = -3840.
        Fixture.Run("click Canvas/Next", "wait 2.7");
        Assert.True(Story.nextBG.gameObject.activeSelf);
        Assert.StartsWith("Why is Mia running", Story.nextText.text);
        Assert.Contains("sound: Sounds/LV6/type", output.ToString());
        Fixture.Run("wait 8.5");
        Assert.Equal(Enumerable.Range(0, 6).Select(i => "sound: Sounds/LV6/next" + i), output.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("sound: Sounds/LV6/next")));
        Assert.EndsWith("stay tuned for our next app！", Story.nextText.text);
        Assert.Equal(-768f * 5, Story.nextDisplay.anchoredPosition.x, 0.01f);
        // Typing has stopped and the video ad has played, but completion is not yet recorded: the
        // count is still 0 and the map has not loaded until two more seconds pass.
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.clip.name == "Sounds/LV6/type" && s.isPlaying);
        Assert.Contains("ad: VIDEO", output.ToString());
        Assert.DoesNotContain("scene: MapPage", output.ToString());
        Assert.Equal(0, UnlockManager.instance.GetLvCompleteCount());

        Fixture.Run("wait 2");
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
        Assert.Contains("scene: MapPage", output.ToString());
    }

    [Fact]
    public void SkipAllJumpsToNext()
    {
        var output = StartBehindLock();
        // Skipping removes the narration panel and lands on the Next button without playing later
        // narration or any teaser sound.
        Fixture.Run("click Canvas/SkipBtn", "wait 3");
        Assert.NotNull(Host.Find("Canvas/Next"));
        Assert.Null(Host.Find("Canvas/BottomText/Panel"));
        Assert.DoesNotContain("sound: Vo/story6_02", output.ToString());
        Assert.DoesNotContain("sound: Sounds/LV6/next0", output.ToString());
    }
}
