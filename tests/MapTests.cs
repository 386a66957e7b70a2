/*
 * Checks the map scene's lock display, its unlock animation, level taps, the rate-us prompt and
 * the top-button intro. The Map helper resets the fixture, then seeds UnlockManager's map level
 * and the PlayerPrefs keys for completed levels and rating before loading MapPage, so the scene
 * reads them on start. An optional sharedData entry marks one level as just unlocked. Locked
 * judges a level by whether its Lock child exists.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapTests
{
    static StringWriter Map(int mapLevel, int completed = 0, bool rated = false, int justUnlocked = 0)
    {
        StringWriter output = Fixture.Reset();
        UnlockManager.instance.SetMapLevel(mapLevel);
        PlayerPrefs.SetInt("level_complete_count", completed);
        PlayerPrefs.SetInt("rate_used", rated ? 1 : 0);
        if (justUnlocked > 0)
        {
            // Set only when positive, so an absent key means no level was just unlocked. The map
            // removes the key once it has read it.
            PelriVik.BasePageManager.sharedData["UnlockedMap"] = justUnlocked;
        }
        SceneManager.LoadScene("MapPage");
        return output;
    }

    static bool Locked(int level) => Host.Find("Canvas/Map/Level" + level + "/Lock") != null;

    [Fact]
    public void ShowsLevelsUpToMapLevelUnlocked()
    {
        Map(3);
        Fixture.Run("wait 0.5");
        // With map level 3, levels 1–3 have no Lock and 4–6 do, so every level up to and including
        // mapLevel is open.
        Assert.Equal(new[] { false, false, false, true, true, true }, Enumerable.Range(1, 6).Select(Locked));
    }

    [Fact]
    public void JustUnlockedLevelPlaysItsUnlockOnce()
    {
        var output = Map(4, justUnlocked: 4);
        Fixture.Run("wait 0.2");
        // At 0.2 s the just-unlocked level still shows its lock while the key is already gone. By
        // 1.2 s the lock is removed with one shiny sound.
        Assert.True(Locked(4));
        Assert.False(PelriVik.BasePageManager.sharedData.ContainsKey("UnlockedMap"));
        Fixture.Run("wait 1");
        Assert.False(Locked(4));
        Assert.Contains("sound: UI/shiny", output.ToString());
        // Reloading the map shows level 4 open without replaying the animation; the single shiny
        // line proves it ran only once.
        SceneManager.LoadScene("MapPage");
        Fixture.Run("wait 1.5");
        Assert.False(Locked(4));
        Assert.Single(output.ToString().Split('\n'), l => l.Trim() == "sound: UI/shiny");
    }

    [Fact]
    public void TapOpensUnlockedLevelThroughLoading()
    {
        var output = Map(1);
        // Level 2 is above map level 1, so tapping it loads nothing. Tapping level 1 sets
        // Loading.current at once, and the story scene follows within 0.2 s.
        Fixture.Run("wait 0.5", "click Canvas/Map/Level2", "wait 0.5");
        Assert.DoesNotContain("scene: StoryPage", output.ToString());
        Assert.True(PelriVik.Loading.current == null);
        Fixture.Run("click Canvas/Map/Level1");
        Assert.True(PelriVik.Loading.current != null);
        Fixture.Run("wait 0.2");
        Assert.Contains("scene: StoryPage", output.ToString());
    }

    [Fact]
    public void RateUsOpensAfterEveryThirdLevelUnlessRated()
    {
        // With map level 4, three completed levels show the popup and four do not. Being rated
        // suppresses it even at six completed, also a multiple of three.
        Map(4, 3);
        Fixture.Run("wait 0.5");
        Assert.NotNull(Host.Find("Canvas/RateUsPopUp(Clone)"));
        Map(4, 4);
        Fixture.Run("wait 0.5");
        Assert.Null(Host.Find("Canvas/RateUsPopUp(Clone)"));
        Map(6, 6, rated: true);
        Fixture.Run("wait 0.5");
        Assert.Null(Host.Find("Canvas/RateUsPopUp(Clone)"));
    }

    [Fact]
    public void TopButtonsSlideIn()
    {
        var output = Map(1);
        MapUIController ui = Object.FindObjectOfType<MapUIController>();
        Fixture.Run("wait 0.1");
        // At 0.1 s the home button is still above the screen at y 100. By 1 s all three buttons
        // sit at -60, and the rope sound has played twice.
        Assert.Equal(100f, ui.btnHome.anchoredPosition.y);
        Fixture.Run("wait 0.9");
        Assert.All(new[] { ui.btnHome, ui.btnStore, ui.btnMoregame }, b => Assert.Equal(-60f, b.anchoredPosition.y, 0.01f));
        Assert.Equal(2, output.ToString().Split('\n').Count(l => l.Trim() == "sound: UI/RopeSwing"));
    }
}
