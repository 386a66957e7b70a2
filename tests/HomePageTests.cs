/*
 * Checks the home page: its timed intro, the Play transition, and the side buttons with their
 * popups. Tests read what the stubs log, such as "url: " from OpenURL and "quit" from Quit. Popups
 * are reached by their "(Clone)" paths under the canvas.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomePageTests
{
    static HomePageManager Page => Object.FindObjectOfType<HomePageManager>();

    static int Count(string output, string line) => Regex.Matches(output, "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;

    /// <summary>
    /// The intro timeline is checked in stages. At 2.5 s Play is at scale 0 and disabled, and there
    /// is no logo. By 4.5 s the logo exists. By 13.5 s the logo voice has played, animIndex is 10,
    /// all five side buttons exist and Play is enabled. At 15.5 s four fall_into_water sounds are
    /// logged and Play is scaled above 1.
    /// </summary>
    [Fact]
    public void IntroShowsLogoButtonsThenPlay()
    {
        var output = Fixture.Start();
        Fixture.Run("wait 2.5");
        Assert.Equal(Vector3.zero, Page.btnPlay.transform.localScale);
        Assert.False(Page.btnPlay.GetComponent<Button>().enabled);
        Assert.Null(Host.Find("Logo"));
        Fixture.Run("wait 2");
        Assert.NotNull(Host.Find("Logo"));
        Fixture.Run("wait 9");
        Assert.Contains("sound: Vo/logo", output.ToString());
        Assert.Equal(10f, Page.anim.animIndex);
        Assert.All(new[] { "Privacy", "RateUs", "Store", "Reset", "More" }, b => Assert.NotNull(Host.Find("Canvas/Buttons/" + b)));
        Assert.True(Page.btnPlay.GetComponent<Button>().enabled);
        Fixture.Run("wait 2");
        Assert.Equal(4, Count(output.ToString(), "sound: Sounds/LV1/fall_into_water"));
        Assert.True(Page.btnPlay.transform.localScale.x > 1f);
    }

    [Fact]
    public void PlayOpensStoryPageWithAd()
    {
        var output = Fixture.Start();
        Fixture.Run("wait 12", "click Canvas/Buttons/Play");
        Assert.Contains("sound: Sounds/Home/play", output.ToString());
        Assert.Contains("ad: FullscreenAd", output.ToString());
        Assert.True(Page.btnPlay.GetComponentInChildren<ParticleSystem>().isPlaying);
        // Escape during the transition must not open the quit popup.
        Fixture.Run("key escape");
        Assert.True(ConfirmPopUpController.instance == null);
        Fixture.Run("wait 2");
        Assert.Contains("scene: StoryPage", output.ToString());
        Assert.Equal(3, Count(output.ToString(), "sound: Sounds/LV1/fall_into_water"));
    }

    /// <summary>
    /// The confirm popup carries the reset text at font size 19; No leaves the map level at 3, and
    /// Yes puts it back to 1.
    /// </summary>
    [Fact]
    public void ResetAsksAndResetsMapLevelOnYes()
    {
        Fixture.Home();
        UnlockManager.instance.SetMapLevel(3);
        Fixture.Run("click Canvas/Buttons/Reset", "wait 0.5");
        Assert.Equal("Reset all progress?", ConfirmPopUpController.instance.txtInfo.text);
        Assert.Equal(19, ConfirmPopUpController.instance.txtInfo.fontSize);
        Fixture.Run("click Canvas/ConfirmPopUp(Clone)/container/No", "wait 0.5");
        Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
        Fixture.Run("click Canvas/Buttons/Reset", "wait 0.5", "click Canvas/ConfirmPopUp(Clone)/container/Yes", "wait 0.5");
        Assert.Equal(1, UnlockManager.instance.GetUnlockMapLevel());
    }

    /// <summary>
    /// Later closes the popup without recording anything; only Rate opens the store link and sets
    /// the rated flag.
    /// </summary>
    [Fact]
    public void RateUsOpensStoreAndIsRemembered()
    {
        var output = Fixture.Home();
        Fixture.Run("click Canvas/Buttons/RateUs", "wait 0.5", "click Canvas/RateUsPopUp(Clone)/container/Later", "wait 0.5");
        Assert.Null(Host.Find("Canvas/RateUsPopUp(Clone)"));
        Assert.False(UnlockManager.instance.GetRateused());
        Fixture.Run("click Canvas/Buttons/RateUs", "wait 0.5", "click Canvas/RateUsPopUp(Clone)/container/Rate", "wait 0.5");
        Assert.Contains("url: https://play.google.com/store/apps/details?id=com.pelrivik.kids", output.ToString());
        Assert.True(UnlockManager.instance.GetRateused());
    }

    [Fact]
    public void PrivacyOpensAndroidPrivacyUrl()
    {
        var output = Fixture.Home();
        Fixture.Run("click Canvas/Buttons/Privacy");
        Assert.Contains("url: https://www.example.com/privacy", output.ToString());
    }

    /// <summary>
    /// The second escape, pressed while the popup is open, must not open another one; since "quit"
    /// is counted as a whole line, Count sees exactly the calls to Application.Quit.
    /// </summary>
    [Fact]
    public void EscapeAsksToQuitOnce()
    {
        var output = Fixture.Home();
        Fixture.Run("key escape", "wait 0.5", "key escape", "wait 0.5");
        Assert.Equal("Are you sure you want to quit this game?", ConfirmPopUpController.instance.txtInfo.text);
        Assert.Single(Object.FindObjectsOfType<ConfirmPopUpController>());
        Fixture.Run("click Canvas/ConfirmPopUp(Clone)/container/No", "wait 0.5");
        Assert.True(ConfirmPopUpController.instance == null);
        Assert.Equal(0, Count(output.ToString(), "quit"));
        Fixture.Run("key escape", "wait 0.5", "click Canvas/ConfirmPopUp(Clone)/container/Yes", "wait 0.5");
        Assert.Equal(1, Count(output.ToString(), "quit"));
    }

    /// <summary>
    /// A tap disables the logo controller and plays two sounds; 0.6 s later the controller is
    /// enabled again and the logo is back at scale one.
    /// </summary>
    [Fact]
    public void LogoTapSquashesWhileDisabled()
    {
        var output = Fixture.Home();
        LogoController logo = Object.FindObjectOfType<LogoController>();
        Fixture.Run("click Logo");
        Assert.False(logo.enabled);
        Assert.Contains("sound: Home/femalelogo0011", output.ToString());
        Assert.Contains("sound: Home/logo", output.ToString());
        Fixture.Run("wait 0.6");
        Assert.True(logo.enabled);
        Assert.Equal(Vector3.one, logo.transform.localScale);
    }
}
