/*
 * Exercises the ClassPage level with Fixture's scripted input. The lock test shows the IAP popup
 * with a Buy button and no game view. The play-through calls StartCleanup to get past the lock. It
 * checks each of the eight story lines against a head icon and animation, then uses the jigsaw,
 * trash, mop, spray and DNA jigsaw tools in order. Sound counts come from exact-line matches on
 * the captured output.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class Level5Tests
{
    const string Bar = "Canvas/UI/FirstBar/";
    const string View = "Canvas/GameView/";

    /// <summary>
    /// Matches whole lines only. With Multiline, ^ and $ anchor at line ends, and the optional \r
    /// accepts CRLF endings. Regex.Escape keeps characters in the line literal. So "sound:
    /// Sounds/LV3/kill1" is never counted inside a longer line.
    /// </summary>
    static int Count(string output, string line) => Regex.Matches(output, "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;

    [Fact]
    public void LevelIsLockedOnArrival()
    {
        var output = Fixture.Start("ClassPage");
        Fixture.Run("wait 5");
        Assert.Contains("module: xxx ads=True", output.ToString());
        Assert.Equal("Unlock all levels", IapPopUp.Instance.txtInfo.text);
        Assert.NotNull(Host.Find("Canvas/IapPopUp(Clone)/container/Buy"));
        Assert.Null(Host.Find("Canvas/GameView"));
        Assert.DoesNotContain("sound: Vo/story5_01", output.ToString());
    }

    [Fact]
    public void PlayThroughBehindTheLock()
    {
        var output = Fixture.Start("ClassPage");
        Fixture.Run("wait 1");
        // Called directly to bypass the lock that the first test shows.
        ClassPageManager.Instance.StartCleanup();
        ClassGameViewController view = ClassPageManager.Instance.gameViewController;
        Level5Story story = view.story;

        // Entry i gives the expected head icon and animIndex for voice line i+1. For example, i =
        // 4 means story5_05 with head icon 0 and animation 6, so animations 6 and 7 play before 4
        // and 5.
        int[] heads = { 0, 1, 0, 1, 0, 0, 1, 1 };
        int[] anims = { 0, 1, 2, 3, 6, 7, 4, 5 };
        for (int i = 0; i < 8; i++)
        {
            Fixture.Run("wait 1");
            Assert.Contains("sound: Vo/story5_0" + (i + 1), output.ToString());
            Assert.Same(story.headIcons[heads[i]], story.bottomText.headIcon.sprite);
            Assert.Equal(anims[i], story.mainArmature.animIndex);
            // After the seventh line the test waits four more seconds, during which the bell sound
            // must play.
            if (i == 6)
            {
                Fixture.Run("wait 4");
                Assert.Contains("sound: Sounds/LV6/bell", output.ToString());
            }
            Fixture.Run("click Canvas/BottomText/Panel/Next");
        }
        // After the eighth Next click the armature is on animation 9 and the skip button is gone.
        Assert.Equal(9, story.mainArmature.animIndex);
        Assert.Null(Host.Find("Canvas/SkipBtn"));
        Fixture.Run("wait 4");

        const string cls = "Canvas/ClassPopup(Clone)/container/";
        Fixture.Run("drag " + Bar + "ClassJigsaw " + View + "Board", "wait 1");
        Assert.NotNull(Host.Find(cls + "Piece1"));
        for (int i = 1; i <= 4; i++)
        {
            // The check runs before each drop, so it proves the tool stays incomplete after pieces
            // 1 to 3. Completion is asserted only after the fourth piece and the closing wait.
            Assert.False(view.tools[0].Complete);
            Fixture.Run($"drag {cls}Piece{i} {cls}Spot{i}", "wait 0.3");
        }
        Fixture.Run("wait 2.5");
        Assert.Null(Host.Find("Canvas/ClassPopup(Clone)"));
        Assert.True(view.tools[0].Complete);

        Fixture.Run("drag " + Bar + "TrashCan " + View + "Spot", "wait 3");
        // Two position samples 0.3 seconds apart must differ, showing that the hand hint is
        // moving.
        Vector3 hand = view.handUI.position;
        Fixture.Run("wait 0.3");
        Assert.True(view.handUI.gameObject.activeSelf);
        Assert.NotEqual(hand, view.handUI.position);
        // The items' raycasts are off until the bag is in: the pointer passes them by.
        Fixture.Run("drag " + View + "Trash/Paper " + Bar + "TrashCan/Mouth", "wait 1");
        Assert.Contains("nothing took the pointer: Paper", output.ToString());
        Assert.NotNull(Host.Find(View + "Trash/Paper"));
        Assert.DoesNotContain("sound: Vo/great_m", output.ToString());
        // The bag goes in first. It hides the hand, leaves the scene, and gives every trash item a
        // Show child.
        Fixture.Run("drag " + View + "Trash/Bag " + Bar + "TrashCan/Mouth", "wait 1");
        Assert.False(view.handUI.gameObject.activeSelf);
        Assert.Null(Host.Find(View + "Trash/Bag"));
        string[] items = { "Paper", "Bottle", "Can", "Apple" };
        Assert.All(items, item => Assert.NotNull(Host.Find(View + "Trash/" + item + "/Show")));
        // Bottle goes in right after Paper, and still hides once its own wait is over.
        Fixture.Run("drag " + View + "Trash/Paper " + Bar + "TrashCan/Mouth 0", "wait 0.1", "drag " + View + "Trash/Bottle " + Bar + "TrashCan/Mouth", "wait 1");
        Assert.Null(Host.Find(View + "Trash/Bottle"));
        // Skip(2) drops Paper and Bottle, which are already handled, and leaves Can and Apple.
        foreach (string item in items.Skip(2))
        {
            Fixture.Run("drag " + View + "Trash/" + item + " " + Bar + "TrashCan/Mouth", "wait 1");
        }
        // The mop tool stays untouchable until 4.5 seconds after the last item, when the trash
        // tool reports Complete.
        Assert.False(view.tools[2].touchEnable);
        Fixture.Run("wait 4.5");
        Assert.True(view.tools[1].Complete);
        Assert.True(view.tools[2].touchEnable);

        for (int i = 1; i <= 4; i++)
        {
            // Found by scene-wide name before the mop pass. After the pass its alpha is at most
            // 0.13 and it is inactive.
            Bone2D.Slot puddle = GameObject.Find("Puddle" + i).GetComponent<Bone2D.Slot>();
            Assert.False(view.tools[2].Complete);
            Fixture.Run("drag " + Bar + "Mop " + View + "Puddle" + i + " 2.5", "wait 1");
            Assert.True(puddle.color.a <= 0.13f);
            Assert.False(puddle.gameObject.activeSelf);
        }
        Fixture.Run("wait 1.5");
        Assert.True(view.tools[2].Complete);

        const string kill = "Canvas/KillPopup(Clone)/container/";
        Fixture.Run("drag " + Bar + "Spray " + View + "Desk", "wait 1.5");
        // The spray's Clearn object appears only after a spray is picked from the second bar.
        Assert.Null(Host.Find(kill + "Clearn"));
        Fixture.Run("click " + kill + "SecondContent/CleanrIcons/Spray2", "wait 0.5");
        Assert.NotNull(Host.Find(kill + "Clearn/Armature/slots/insectifuge_1/Spray2"));
        Assert.NotNull(Host.Find(kill + "HandUI"));
        for (int i = 1; i <= 5; i++)
        {
            Fixture.Run($"drag {kill}Clearn {kill}insect{i}", "wait 2.5");
            Assert.Null(Host.Find(kill + "insect" + i));
        }
        string o = output.ToString();
        // The five insects give one spray sound each, plus kill sounds split 2, 1 and 2 across
        // three variants, which also totals five.
        Assert.Equal(5, Count(o, "sound: Sounds/LV1/spray"));
        Assert.Equal(2, Count(o, "sound: Sounds/LV3/kill1"));
        Assert.Equal(1, Count(o, "sound: Sounds/LV3/kill2"));
        Assert.Equal(2, Count(o, "sound: Sounds/LV3/kill3"));
        Fixture.Run("wait 4");
        Assert.Null(Host.Find("Canvas/KillPopup(Clone)"));
        Assert.True(view.tools[3].Complete);

        const string dna = "Canvas/JigsawDNAPopup(Clone)/container/";
        // The DNA jigsaw has three pieces. Finishing it completes every tool, unlocks map level 6,
        // and after three more seconds plays all_done and shows the present popup.
        Fixture.Run("drag " + Bar + "DnaJigsaw " + View + "Dna", "wait 1");
        for (int i = 1; i <= 3; i++)
        {
            Fixture.Run($"drag {dna}Piece{i} {dna}Spot{i}", "wait 0.3");
        }
        Fixture.Run("wait 2.5");
        Assert.True(view.tools.All(t => t.Complete));
        Assert.Equal(6, UnlockManager.instance.GetUnlockMapLevel());
        Fixture.Run("wait 3");
        Assert.Contains("sound: UI/all_done", output.ToString());
        Assert.NotNull(Host.Find("Canvas/PresentPopup(Clone)"));
    }
}
