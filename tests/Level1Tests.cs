/*
 * Plays level 1, the story page, through Fixture commands: the opening story, five tools in a
 * fixed order, the pool decoration popup and the closing story. The helpers replay one tool step
 * each, so tests can stop part way. They must run in the order Tools, Sponge, Grab, NetAndBesom,
 * RodAndPool, because later tools ignore drags until earlier steps are done.
 */
using System.IO;
using System.Linq;
using Bone2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level1Tests
{
    const string Bar = "Canvas/UI/FirstBar/";
    const string Pop = "Canvas/AddSwimPopup(Clone)/container/";
    const string Next = "click Canvas/BottomText/Panel/Next";

    static SwimGameViewController View => SwimPageManager.Instance.gameViewController;

    /// <summary>
    /// Reads the displayIndex of three named slots in pool's first child; RodAndPool's picks read
    /// back as 1, 0 and 1, and an emptied slot reads -1.
    /// </summary>
    static int[] Choices(Transform pool) => new[] { "small4", "chair9", "big3" }.Select(s => pool.GetChild(0).Find("slots/" + s).GetComponent<Slot>().displayIndex).ToArray();

    // The page from its start, the story skipped, the first bar in.
    static StringWriter Tools()
    {
        StringWriter o = Fixture.Start("StoryPage");
        Fixture.Run("wait 1", "click Canvas/SkipBtn", "wait 4");
        return o;
    }

    /// <summary>
    /// One drag onto each of Stain1 to Stain3, then 3 s for the step to finish.
    /// </summary>
    static void Sponge()
    {
        for (int i = 1; i <= 3; i++)
        {
            Fixture.Run("drag " + Bar + "Tool1 GameView/Stains/Stain" + i + " 2");
        }
        Fixture.Run("wait 3");
    }

    /// <summary>
    /// Each drag to the bin removes one piece, so ten calls finish the step.
    /// </summary>
    static void Grab(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Fixture.Run("drag " + Bar + "Tool2 GameView/Bin 1", "wait 0.6");
        }
    }

    /// <summary>
    /// Nets the five leaves one at a time, then sweeps the float with the besom.
    /// </summary>
    static void NetAndBesom()
    {
        for (int i = 1; i <= 5; i++)
        {
            Fixture.Run("drag " + Bar + "Tool3 GameView/Leaves/Leaf_" + i + "/Body 0.3", "wait 1.5");
        }
        Fixture.Run("drag " + Bar + "Besom GameView/Float/Body 2.5", "wait 3");
    }

    /// <summary>
    /// Uses the rod, picks Cleaner2 in the second bar and closes the bar, then places tool 5 to
    /// open the pool popup and picks Balloon1, Chair0 and Garnish1, waiting after each tab switch.
    /// </summary>
    static void RodAndPool()
    {
        Fixture.Run("drag " + Bar + "Tool4 GameView/RodTarget", "wait 2.5",
            "click Canvas/UI/SecondBar/ScrollBar/Viewport/Content/Cleaners/Cleaner2", "click Canvas/UI/SecondBar/CloseBtn", "wait 5",
            "drag " + Bar + "Tool5 GameView/DIYPos", "wait 1.5",
            "click " + Pop + "SecondContent/BalloonIcons/Balloon1", "click " + Pop + "ChairTab", "wait 1.2",
            "click " + Pop + "SecondContent/ChairIcons/Chair0", "click " + Pop + "GarnishTab", "wait 1.2",
            "click " + Pop + "SecondContent/GarnishIcons/Garnish1");
    }

    /// <summary>
    /// A full run through all 14 story lines, Skip, and each tool with its side effects. 24 s after
    /// the last tool the bar hides and the closing story starts. Its two lines lead to all_done,
    /// map level 2, one completed level and the present popup.
    /// </summary>
    [Fact]
    public void PlaysStoryFiveToolsAndClosingStoryToPresent()
    {
        var o = Fixture.Start("StoryPage");
        Fixture.Run("wait 1");
        Assert.Contains("sound: Vo/story1_01", o.ToString());
        Assert.Equal("This is Mia. She loves the sea.", BottomText.Instance.text.text);
        for (int i = 2; i <= 14; i++)
        {
            Fixture.Run(Next, "wait 0.5");
        }
        Assert.Contains("sound: Vo/story1_14", o.ToString());
        Assert.True(View.mainArmature2.gameObject.activeSelf);
        Fixture.Run("click Canvas/SkipBtn");
        Assert.True(Host.Find("Canvas/SkipBtn") == null);
        Assert.False(View.mainArmature2.gameObject.activeSelf);
        Assert.Contains("sound: Sounds/LV1/lv1_tools", o.ToString());
        Fixture.Run("wait 4");
        // After the 4 s wait the first bar has slid in to x = 85.
        Assert.Equal(85, SwimPageManager.Instance.uiController.firstBar.anchoredPosition.x, 3);

        Sponge();
        Assert.Equal(0, Host.Find("GameView/Stains/Stain3").GetComponent<SpriteRenderer>().color.a);
        Assert.Contains("sound: UI/tool_done", o.ToString());
        Assert.True(View.tools[0].Complete);
        Grab(10);
        Fixture.Run("wait 3");
        Assert.Equal(0, View.trashParent.childCount);
        Assert.True(View.tools[1].Complete);
        NetAndBesom();
        Assert.Equal(5, View.leafPos.childCount);
        Assert.True(Host.Find("GameView/Float").transform.position.x < -3.9f);
        Assert.True(View.tools[2].gameObject.activeSelf && View.tools[2].Complete);

        RodAndPool();
        Assert.Equal("cleaner2", View.tools[3].transform.Find("Image").GetComponent<Image>().sprite.name);
        Assert.Contains("sound: Sounds/LV1/spray", o.ToString());
        Assert.True(View.tools[3].Complete);
        Fixture.Run("click " + Pop + "Close", "wait 2.5");
        Assert.Equal(new[] { 1, 0, 1 }, Choices(View.diyPOS));
        Assert.True(View.tools[4].Complete);

        Fixture.Run("wait 24");
        Assert.False(View.tools[0].transform.parent.gameObject.activeSelf);
        Assert.Contains("sound: Vo/story1fin_01", o.ToString());
        Fixture.Run(Next, "wait 5");
        Assert.Contains("sound: Vo/story1fin_02", o.ToString());
        Fixture.Run(Next, "wait 2.5");
        Assert.Contains("sound: UI/all_done", o.ToString());
        Assert.Equal(2, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
        Assert.NotNull(Host.Find("Canvas/PresentPopup(Clone)"));
    }

    /// <summary>
    /// With the map level already at 4, finishing level 1 must leave it at 4 and store no
    /// UnlockedMap entry, while the completed-level count still rises.
    /// </summary>
    [Fact]
    public void CompletionNeverLowersTheMapLevel()
    {
        Fixture.Reset();
        UnlockManager.instance.SetMapLevel(4);
        UnityEngine.SceneManagement.SceneManager.LoadScene("StoryPage");
        Fixture.Run("wait 0.5");
        SwimPageManager.Instance.SetLevelComplete();
        Fixture.Run("wait 2.5");
        Assert.Equal(4, UnlockManager.instance.GetUnlockMapLevel());
        Assert.False(PelriVik.BasePageManager.sharedData.ContainsKey("UnlockedMap"));
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
    }

    /// <summary>
    /// Dragging tools 2 and 3 before the sponge step does nothing; after it only tool 2 takes
    /// touch, so tool 3 still collects no leaf.
    /// </summary>
    [Fact]
    public void ToolsUnlockInOrder()
    {
        Tools();
        Fixture.Run("drag " + Bar + "Tool2 GameView/Bin 1", "drag " + Bar + "Tool3 GameView/Leaves/Leaf_1/Body", "wait 2");
        Assert.Equal(10, View.trashParent.childCount);
        Assert.Equal(0, View.leafPos.childCount);
        Sponge();
        Assert.True(View.tools[1].touchEnable);
        Assert.False(View.tools[2].touchEnable);
        Fixture.Run("drag " + Bar + "Tool3 GameView/Leaves/Leaf_1/Body", "wait 2");
        Assert.Equal(0, View.leafPos.childCount);
    }

    /// <summary>
    /// Nine pieces leave one in the bin and the step open; the tenth completes the step and enables
    /// tool 3.
    /// </summary>
    [Fact]
    public void BinEndsTheStepOnTheTenthPiece()
    {
        Tools();
        Sponge();
        Grab(9);
        Fixture.Run("wait 3");
        Assert.Equal(1, View.trashParent.childCount);
        Assert.False(View.tools[1].Complete);
        Grab(1);
        Fixture.Run("wait 3");
        Assert.True(View.tools[1].Complete);
        Assert.True(View.tools[2].touchEnable);
    }

    /// <summary>
    /// No on the Clear All prompt keeps the 1, 0, 1 picks; Yes empties all three to -1, and closing
    /// the popup carries the empty picks over to diyPOS.
    /// </summary>
    [Fact]
    public void ClearAllAnsweredNoKeepsTheChoices()
    {
        Tools();
        Sponge();
        Grab(10);
        Fixture.Run("wait 3");
        NetAndBesom();
        RodAndPool();
        Transform swim = Object.FindObjectOfType<AddSwimPopupController>().swim;
        Fixture.Run("click " + Pop + "ClearAll", "wait 0.5");
        Assert.Equal("Delete it?", ConfirmPopUpController.instance.txtInfo.text);
        Fixture.Run("click Canvas/ConfirmPopUp(Clone)/container/No", "wait 0.5");
        Assert.Equal(new[] { 1, 0, 1 }, Choices(swim));
        Fixture.Run("click " + Pop + "ClearAll", "wait 0.5", "click Canvas/ConfirmPopUp(Clone)/container/Yes", "wait 0.5");
        Assert.Equal(new[] { -1, -1, -1 }, Choices(swim));
        Fixture.Run("click " + Pop + "Close", "wait 2");
        Assert.Equal(new[] { -1, -1, -1 }, Choices(View.diyPOS));
    }
}
