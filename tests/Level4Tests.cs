/*
 * Exercises the WashPage level with Fixture's scripted input. The lock test shows the IAP popup
 * and keeps the game view inactive even after the alarm's usual time. The other tests go through
 * Start, which calls StartMakeFood after the page loads. PlayThrough runs the story, then the
 * brush, cream, pimple, juice and makeup tools in order, each checked complete before the next
 * begins. The last test uses the hair popup from the standby pose after skipping the story.
 */
using System.Linq;
using Bone2D;
using UnityEngine;
using Xunit;

public class Level4Tests
{
    const string Bar = "Canvas/UI/FirstBar/";
    const string Girl = "GameView/Container/";
    const string Teeth = "Canvas/BrushTeethPopup(Clone)/container/";
    const string Juice = "Canvas/MakeJuicePopup(Clone)/container/";
    const string Juicer = Juice + "Juicer/slots/";
    const string Mouth = "Canvas/UI/MouseRed/";

    static WashGameViewController View => WashPageManager.Instance.gameViewController;

    /// <summary>
    /// Looks up a named slot under the main armature's slots node. Names such as Mhiar0_1 are used
    /// exactly as the scene spells them.
    /// </summary>
    static Slot Slot(string name) => View.mainArmature.transform.Find("slots/" + name).GetComponent<Slot>();

    // Behind the lock: the page has started, then the test starts the level itself.
    static System.IO.StringWriter Start()
    {
        var output = Fixture.Start("WashPage");
        Fixture.Run("wait 0.5");
        WashPageManager.Instance.StartMakeFood();
        // Returns the captured-output writer so callers can search logged lines.
        return output;
    }

    [Fact]
    public void LockedOnArrival()
    {
        var output = Fixture.Start("WashPage");
        Fixture.Run("wait 1");
        Assert.Equal("Unlock all levels", IapPopUp.Instance.txtInfo.text);
        // Nine seconds after arrival the view is still inactive and the alarm has never sounded,
        // so the lock also holds back the story.
        Fixture.Run("wait 8");
        Assert.False(View.gameObject.activeSelf);
        Assert.DoesNotContain("sound: Sounds/LV4/alarm", output.ToString());
        Fixture.Run("click Canvas/IapPopUp(Clone)/container/Close", "wait 2");
        Assert.False(View.gameObject.activeSelf);
    }

    [Fact]
    public void PlayThrough()
    {
        var output = Start();
        var story = View.story;
        Fixture.Run("wait 7");
        Assert.Contains("sound: Sounds/LV4/alarm", output.ToString());
        Assert.Contains("sound: Vo/story4_01", output.ToString());
        // A positive head icon x is checked both at the first line and after two Next clicks.
        Assert.True(story.bottomText.headIcon.transform.localPosition.x > 0);
        Fixture.Run("click Canvas/BottomText/Panel/Next", "wait 2", "click Canvas/BottomText/Panel/Next", "wait 2");
        Assert.Contains("sound: Vo/story4_03", output.ToString());
        Assert.Equal("Hurry up, Mia! Let's get ready for school.", story.bottomText.text.text);
        Assert.True(story.bottomText.headIcon.transform.localPosition.x > 0);
        // Skipping ends the wake-up animation: the standby armature is shown and the get-up
        // armature is hidden.
        Fixture.Run("click Canvas/SkipBtn", "wait 5");
        Assert.True(story.mainArmatureStandby.gameObject.activeSelf);
        Assert.False(story.mainArmatureGetUp.gameObject.activeSelf);

        // The brush opens the teeth popup. The hook sets the stain slot to displayIndex -1, and
        // the gun's seven-second run closes the popup, completes tools[0] and enables touch on the
        // cream tool.
        Fixture.Run("drag " + Bar + "Brush " + Girl + "Mouth", "wait 2");
        Fixture.Run("drag " + Teeth + "Hook " + Teeth + "Stain/HookTarget", "wait 2");
        Assert.Equal(-1, Host.Find(Teeth + "Stain").GetComponent<Slot>().displayIndex);
        Fixture.Run("drag " + Teeth + "Gun " + Teeth + "Hole/GunTarget", "wait 7");
        Assert.True(Host.Find(Teeth) == null);
        Assert.True(View.tools[0].Complete);
        Assert.True(View.creamTool.touchEnable);

        // The trailing 4 is passed with the drag. Afterwards the Mhair5 slot is transparent and
        // the hair style bar is open.
        Fixture.Run("drag " + Bar + "Cream " + Girl + "Hair 4", "wait 3");
        Assert.Equal(0, Slot("Mhair5").color.a);
        const string Styles = "Canvas/UI/SecondBar/ScrollBar/Viewport/Content/HairStyles/";
        // Style Three hides Mhiar0_1 and sets Mhair0 to 1. Style Four sets Mhair0 to 2 and
        // Mhiar0_1 to 1.
        Fixture.Run("click " + Styles + "Three");
        Assert.False(Slot("Mhiar0_1").gameObject.activeSelf);
        Assert.Equal(1, Slot("Mhair0").displayIndex);
        Fixture.Run("click " + Styles + "Four");
        Assert.Equal(new[] { 2, 1 }, new[] { Slot("Mhair0").displayIndex, Slot("Mhiar0_1").displayIndex });
        Fixture.Run("click Canvas/UI/SecondBar/Close", "wait 4");
        Assert.True(View.tools[1].Complete);

        // Each pimple drag opens a pop popup. Clicking its pimple removes that spot and closes the
        // popup before the next pimple.
        for (int i = 1; i <= 4; i++)
        {
            Fixture.Run("drag " + Bar + "Pimple " + Girl + "Pimples/Pimple" + i + "/Target", "wait 0.5",
                "click Canvas/PopPimplePopup(Clone)/container/Pimple", "wait 2.5");
            Assert.Null(Host.Find(Girl + "Pimples/Pimple" + i + "/Spot"));
            Assert.Null(Host.Find("Canvas/PopPimplePopup(Clone)"));
        }
        Fixture.Run("wait 2.5");
        Assert.True(View.tools[2].Complete);

        Fixture.Run("click " + Bar + "Juice", "wait 1");
        // The three fruits go into the juicer one by one. Milk, ice, the juicer button and the cup
        // click follow, and these close the juice popup with cup_2 at displayIndex 2.
        foreach (string fruit in new[] { "Red", "Yellow", "Green" })
        {
            Fixture.Run("drag " + Juice + "Fruits/" + fruit + " " + Juicer + "juicer2_1/fruit/Target", "wait 2");
        }
        Fixture.Run("wait 1", "click " + Juicer + "Milk_2/MilkClick", "wait 3");
        Fixture.Run("drag " + Juice + "Ice " + Juicer + "juicer2_1/fruit/Target", "wait 2");
        Fixture.Run("click " + Juicer + "juicer1/JuicerBtnClick", "wait 2.5", "click " + Juicer + "juicer2_1/JuicerCupClick", "wait 2.5");
        Assert.True(Host.Find(Juice) == null);
        Assert.Equal(2, View.tools[3].transform.Find("Cup/slots/cup_2").GetComponent<Slot>().displayIndex);
        Assert.NotNull(Host.Find("Canvas/UI/HandTip"));
        // Drinking shows the same cup frame, displayIndex 2, on DrinkArm and completes tools[3].
        Fixture.Run("drag " + Bar + "Juice " + Girl + "Drink", "wait 6.5");
        Assert.Contains("sound: Sounds/LV4/drink", output.ToString());
        Assert.Equal(2, View.transform.Find("DrinkArm/slots/cup_2").GetComponent<Slot>().displayIndex);
        Assert.True(View.tools[3].Complete);

        Fixture.Run("drag " + Bar + "Makeup " + Girl + "Face", "wait 2.5");
        Fixture.Run("click " + Mouth + "Content/Lipsticks/Lipstick2", "click " + Mouth + "Tabs/Brow", "click " + Mouth + "Content/Brows/Brow3",
            "click " + Mouth + "Tabs/Liner", "click " + Mouth + "Content/Liners/Liner1", "click " + Mouth + "Tabs/Shadow", "click " + Mouth + "Content/Shadows/Shadow2");
        // Reads the lipstick, brow, liner and shadow slots in that order. After picking Lipstick2,
        // Brow3, Liner1 and Shadow2, the expected values are 1, 3, 0, 1.
        int[] Looks() => new[] { "lipstickcolor_11", "Mbrow0", "eyelash1", "eye shadow2" }.Select(s => Slot(s).displayIndex).ToArray();
        Assert.Equal(new[] { 1, 3, 0, 1 }, Looks());
        Fixture.Run("click " + Mouth + "ClearAll", "wait 0.5", "click Canvas/ConfirmPopUp(Clone)/container/No", "wait 0.5");
        Assert.Equal(new[] { 1, 3, 0, 1 }, Looks());
        Fixture.Run("click " + Mouth + "ClearAll", "wait 0.5", "click Canvas/ConfirmPopUp(Clone)/container/Yes", "wait 0.5");
        // Confirming clear-all sets three slots to -1 but returns the brow slot to 0.
        Assert.Equal(new[] { -1, 0, -1, -1 }, Looks());
        // OK completes the last tool, unlocks map level 5 and plays all_done.
        Fixture.Run("click " + Mouth + "OK", "wait 6");
        Assert.True(View.tools[4].Complete);
        Assert.Equal(5, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Contains("sound: UI/all_done", output.ToString());
    }

    [Fact]
    public void HairPopupStylesStandbyAndFinishes()
    {
        var output = Start();
        // Skipping after one second, before the alarm's time, means the alarm never plays.
        Fixture.Run("wait 1", "click Canvas/SkipBtn", "wait 3");
        Assert.DoesNotContain("sound: Sounds/LV4/alarm", output.ToString());
        // Reads slots from the standby armature, which this path shows, rather than from
        // mainArmature.
        Slot Hair(string name) => View.story.mainArmatureStandby.transform.Find("slots/" + name).GetComponent<Slot>();
        Fixture.Run("click Canvas/UI/HairPopupBtn", "wait 0.5", "click Canvas/HairPopup(Clone)/container/Two");
        Assert.False(Hair("Mhair0").gameObject.activeSelf);
        Assert.Equal(0, Hair("Mhiar0_1").displayIndex);
        Fixture.Run("click Canvas/HairPopup(Clone)/container/One");
        // Style Two hides Mhair0 and sets Mhiar0_1 to 0. Style One sets them to 3 and 2.
        Assert.Equal(new[] { 3, 2 }, new[] { Hair("Mhair0").displayIndex, Hair("Mhiar0_1").displayIndex });
        Fixture.Run("click Canvas/HairPopup(Clone)/container/OnFinish", "wait 4");
        Assert.True(Host.Find("Canvas/HairPopup(Clone)") == null);
        Assert.Contains("sound: Vo/72", output.ToString());
        Assert.True(View.tools[1].Complete);
    }
}
