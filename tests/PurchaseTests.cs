/*
 * Exercises in-app purchase gating across the level pages: the offers that locked levels, tools
 * and icons show, what each product unlocks, and how Android picks store ids. LockScene hooks
 * sceneLoaded so the named scene gets its lock setup. LockTool, LockIcon and LockPen mark
 * components locked through Host.Set and attach a Lock child. Products come from Store.Grant,
 * either before the load in Bought, restored by UnlockManager.Init, or mid-scene to test live
 * unlocking. Iap and Bike prefix the commands and paths into the popup clones.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PurchaseTests
{
    /// <summary>
    /// Iap is a click-command prefix. Bike is a bare path prefix, used both with Host.Find and
    /// after "click " or "drag " in commands.
    /// </summary>
    const string Iap = "click Canvas/IapPopUp(Clone)/container/";
    const string Bike = "Canvas/BikePaintPopup(Clone)/container/";

    // The scene as the store build has it: some tools and icons locked (set before they wake).
    static void LockScene(string name, Action locks) => SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == name) locks(); };

    static BaseTool LockTool(string path)
    {
        GameObject go = Host.Find(path);
        // Reuses a BaseTool already on the object or adds one, sets its non-public locked field,
        // and gives it a new Lock UI child as lockIcon.
        BaseTool tool = go.GetComponent<BaseTool>() ?? Host.Add<BaseTool>(go);
        Host.Set(tool, "locked", true);
        tool.lockIcon = Host.UI("Lock", go.transform);
        return tool;
    }

    static ToolIconButton LockIcon(Transform icon)
    {
        // Unlike LockTool, this always adds a new ToolIconButton before marking it locked and
        // attaching a Lock child.
        ToolIconButton button = Host.Add<ToolIconButton>(icon.gameObject);
        Host.Set(button, "locked", true);
        button.lockIcon = Host.UI("Lock", icon);
        return button;
    }

    /// <summary>
    /// Filled by LockWash when its WashPage handler runs, so these fields are only meaningful after
    /// that scene has loaded in the current test.
    /// </summary>
    static BaseTool washTool;
    static ToolIconButton washIcon;

    static void LockWash()
    {
        // Locks the Cream tool on the first bar and the second hair-style icon.
        washTool = LockTool("Canvas/UI/FirstBar/Cream");
        washIcon = LockIcon(Host.Find("Canvas/UI/HairStyles/Two").transform);
    }

    /// <summary>
    /// True once the level has started its game view; a locked level keeps it inactive.
    /// </summary>
    static bool WashStarted => WashPageManager.Instance.gameViewController.gameObject.activeSelf;

    // The bike-paint popup's pen icon, locked in its prefab.
    static void LockPen(string pen) => LockIcon(Resources.Load<GameObject>("BikePaintPopup").transform.Find("container/PencilIcons/" + pen));

    // A product bought earlier (the test's own grant), restored as the launch page's Init does.
    static StringWriter Bought(string scene, string product, Action locks = null)
    {
        var o = Fixture.Reset();
        // An empty action stands in when none is given, so the load handler always has something
        // to call.
        LockScene(scene, locks ?? (() => { }));
        Store.Grant(product);
        // Init runs after Grant and before the load, so the granted product is already restored
        // when the scene starts.
        UnlockManager.instance.Init();
        SceneManager.LoadScene(scene);
        return o;
    }

    [Fact]
    public void LockedLevelOffersAllLevelsAndStaysLocked()
    {
        var o = Fixture.Start("WashPage");
        Fixture.Run("wait 1");
        Assert.Equal("Unlock all levels", IapPopUp.Instance.txtInfo.text);
        Fixture.Run(Iap + "Buy", "wait 0.5");
        // Buying without a grant logs "not bought". The popup stays open, levels stay locked, and
        // closing the popup leaves the game view inactive.
        Assert.Contains("store: buy " + UnlockManager.all_level + " not bought", o.ToString());
        Assert.True(IapPopUp.Instance != null);
        Assert.False(UnlockManager.instance.GetUnlockAllLevel());
        Fixture.Run(Iap + "Close", "wait 1.5");
        Assert.True(IapPopUp.Instance == null);
        Assert.False(WashStarted);
    }

    [Fact]
    public void LevelsPurchaseStartsOpenPageUnlocksItsToolsAndLaterLevels()
    {
        var o = Fixture.Reset();
        LockScene("WashPage", LockWash);
        SceneManager.LoadScene("WashPage");
        Fixture.Run("wait 1");
        Assert.True(washTool.IsLocked && washTool.lockIcon.activeSelf);
        // Granting all_level while the locked page waits closes the popup and starts the level in
        // place, without going to the map. The wash tool unlocks, while the hair-style icon keeps
        // its lock.
        Store.Grant(UnlockManager.all_level);
        Fixture.Run("wait 1.5");
        Assert.True(IapPopUp.Instance == null);
        Assert.True(WashStarted);
        Assert.False(washTool.IsLocked || washTool.lockIcon.activeSelf);
        Assert.True(washIcon.lockIcon.activeSelf);
        Assert.DoesNotContain("scene: MapPage", o.ToString());

        // A later level then opens without the offer and plays its first narration.
        SceneManager.LoadScene("FinishPage");
        Fixture.Run("wait 2");
        Assert.True(IapPopUp.Instance == null);
        Assert.Contains("sound: Vo/story6_01", o.ToString());
    }

    [Fact]
    public void ContentsBoughtUnlockBarIconsAndLaterPopups()
    {
        Fixture.Reset();
        LockPen("Pen_-1");
        ToolIconButton icon = null;
        LockScene("MakeupPage", () => icon = LockIcon(Host.Find("Canvas/UI/OintmentIcons/Ointment2").transform));
        SceneManager.LoadScene("MakeupPage");
        Fixture.Run("wait 0.5");
        Assert.True(icon.lockIcon.activeSelf);
        // Granting all_content while the scene is open unlocks the bar icon at once, enabling its
        // Toggle and hiding its lock. The pen locked in the prefab also appears unlocked, with no
        // Lock child, when the bike popup is opened afterwards.
        Store.Grant(UnlockManager.all_content);
        Assert.True(icon.GetComponent<Toggle>().enabled);
        Assert.False(icon.lockIcon.activeSelf);
        Fixture.Run("click Canvas/SkipBtn", "wait 3", "click Canvas/UI/FirstBar/Bike", "wait 1.5");
        Assert.True(Host.Find(Bike + "SecondContent/PencilIcons/Pen_-1").GetComponent<Button>().enabled);
        Assert.Null(Host.Find(Bike + "SecondContent/PencilIcons/Pen_-1/Lock"));
    }

    [Fact]
    public void LockedToolAndIconOfferPurchaseAndDoNotWork()
    {
        Fixture.Reset();
        LockPen("Pen_-1");
        LockScene("MakeupPage", () => LockTool("Canvas/UI/FirstBar/OintmentTool"));
        SceneManager.LoadScene("MakeupPage");
        Fixture.Run("click Canvas/SkipBtn", "wait 3");
        // The listener counts hover events. Dragging the locked ointment tool onto the cream must
        // fire none and must open the all-levels offer instead.
        int hovers = 0;
        Host.Find("Canvas/UI/FirstBar/OintmentTool").GetComponent<CollisionTriggerTool>().onHover.AddListener(t => hovers++);
        Fixture.Run("drag Canvas/UI/FirstBar/OintmentTool GameView/Container/Body/Cream", "wait 0.5");
        Assert.Equal(0, hovers);
        Assert.Equal("Unlock all levels", IapPopUp.Instance.txtInfo.text);
        Fixture.Run(Iap + "Close", "wait 0.5", "click Canvas/UI/FirstBar/Bike", "wait 1.5");
        var popup = UnityEngine.Object.FindObjectOfType<BikePaintPopupController>();
        // The bandage texture is kept so pixel (400, 256) can be read after each drag. The locked
        // pen opens the tools offer and leaves the pixel transparent, while Pen_6 paints it opaque
        // (0, 196, 0).
        Texture2D canvas = popup.bandagePaint.GetComponent<SpriteRenderer>().sprite.texture;

        Fixture.Run("click " + Bike + "SecondContent/PencilIcons/Pen_-1", "wait 0.5");
        Assert.Equal("Unlock all tools and decorations", IapPopUp.Instance.txtInfo.text);
        Assert.Equal(RenderTexturePainter.PaintType.DrawLine, popup.bandagePaint.paintType);
        Fixture.Run("drag " + Bike + "Bike/Painter " + Bike + "Color");
        Assert.Equal(0f, canvas.GetPixel(400, 256).a);
        Fixture.Run(Iap + "Close", "wait 0.5", "click " + Bike + "SecondContent/PencilIcons/Pen_6", "drag " + Bike + "Bike/Painter " + Bike + "Color");
        Assert.Equal(new Color32(0, 196, 0, 255), (Color32)canvas.GetPixel(400, 256));
    }

    [Fact]
    public void NoAdsHomePlayShowsNoAd()
    {
        var o = Fixture.Reset();
        // With no-ads granted, pressing Play after the 16-second launch wait reaches the story
        // page with IsAdRemovedByIAP set and no ad line logged.
        Store.Grant("com.pelrivik.kids.ios.no_ads");
        SceneManager.LoadScene("LaunchPage");
        Fixture.Run("wait 16", "click Canvas/Buttons/Play", "wait 1.5");
        Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
        Assert.Contains("scene: StoryPage", o.ToString());
        Assert.DoesNotContain("ad: ", o.ToString());
    }

    [Fact]
    public void NoAdsLevelEntersModuleWithoutAdsAndEndsWithoutAd()
    {
        // no_ads removes ads only: the module is entered with ads=False, but the all-levels offer
        // still appears, so StartFinish is called by hand. Skipping through the teaser then
        // reaches the map with no ad.
        var o = Bought("FinishPage", UnlockManager.no_ads);
        Fixture.Run("wait 1");
        Assert.Contains("module: xxx ads=False", o.ToString());
        Assert.Equal("Unlock all levels", IapPopUp.Instance.txtInfo.text);
        FinishPageManager.Instance.StartFinish();
        Fixture.Run("wait 1", "click Canvas/SkipBtn", "wait 3", "click Canvas/Next", "wait 14");
        Assert.Contains("sound: Sounds/LV6/next5", o.ToString());
        Assert.Contains("scene: MapPage", o.ToString());
        Assert.DoesNotContain("ad: ", o.ToString());
    }

    [Fact]
    public void FullVersionUnlocksAllAndFinishedLevelGoesToMap()
    {
        // full_version removes ads and unlocks both levels and tools. There is no offer, the game
        // starts, and the wash tool is open. The HairPopup prefab icon locked just before opening
        // loses its Lock. Completing the level goes to the map without a PresentPopupController.
        var o = Bought("WashPage", UnlockManager.full_version, LockWash);
        Fixture.Run("wait 1");
        Assert.True(IapPopUp.Instance == null);
        Assert.Contains("module: xxx ads=False", o.ToString());
        Assert.True(WashStarted);
        Fixture.Run("click Canvas/SkipBtn", "wait 3");
        Assert.False(washTool.IsLocked || washTool.lockIcon.activeSelf);
        LockIcon(Resources.Load<GameObject>("HairPopup").transform.Find("container/Two"));
        Fixture.Run("click Canvas/UI/HairPopupBtn", "wait 0.5");
        Assert.Null(Host.Find("Canvas/HairPopup(Clone)/container/Two/Lock"));
        WashPageManager.Instance.SetLevelComplete();
        Fixture.Run("wait 3");
        Assert.Contains("scene: MapPage", o.ToString());
        Assert.True(UnityEngine.Object.FindObjectOfType<PresentPopupController>() == null);
    }

    [Theory]
    [InlineData(32, "gp")]
    [InlineData(7, "amazon")]
    public void AndroidPicksStoreIdsByPlatformCode(int code, string store)
    {
        Fixture.Reset();
        // On Android the product ids depend on the platformCode static read from the Java side.
        // Each of the two codes selects the store segment given as test data, followed by the four
        // product suffixes.
        Application.runningPlatform = RuntimePlatform.Android;
        AndroidJavaObject.SetStatic("com.pelrivik.iap.IapManager", "platformCode", code);
        SceneManager.LoadScene("LaunchPage");
        Fixture.Run("wait 0.2");
        Assert.Equal(new[] { "full_version", "all_content", "all_level", "no_ads" }.Select(id => "com.pelrivik.kids." + store + "." + id),
            new[] { UnlockManager.full_version, UnlockManager.all_content, UnlockManager.all_level, UnlockManager.no_ads });
    }
}
