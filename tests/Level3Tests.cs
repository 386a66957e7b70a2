/*
 * Exercises the CleanPage level with Fixture's scripted input. The first test checks that on
 * arrival the level is locked: an "Unlock all levels" popup shows, no GameView exists, and closing
 * the popup starts nothing. The second test calls StartMakeup itself to get past the lock, then
 * plays the story, the five tools in order, the closing story lines and the phone message
 * sequence. It ends on the unlock of map level 4 and the present popup.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Level3Tests
{
    const string Bar = "Canvas/Bars/FirstBar/";
    const string Slots = "GameView/Container/Mia/slots/";

    static CleanGameViewController View => CleanPageManager.Instance.gameViewController;

    /// <summary>
    /// Counts whole lines rather than substrings. Each line is trimmed before comparing, so a
    /// trailing carriage return or padding still matches. "sound: Sounds/LV4/plier" therefore never
    /// counts a longer line that merely starts with it.
    /// </summary>
    static int Count(string output, string line) => output.Split('\n').Count(l => l.Trim() == line);

    [Fact]
    public void LevelIsLockedOnArrival()
    {
        var output = Fixture.Start("CleanPage");
        Fixture.Run("wait 2");
        Assert.Equal("Unlock all levels", IapPopUp.Instance.txtInfo.text);
        Assert.Null(Host.Find("GameView"));
        Fixture.Run("click Canvas/IapPopUp(Clone)/container/Close", "wait 2");
        Assert.Null(Host.Find("GameView"));
        Assert.DoesNotContain("sound: Vo/story3_01", output.ToString());
    }

    [Fact]
    public void PlayThroughBehindTheLock()
    {
        var output = Fixture.Start("CleanPage");
        Fixture.Run("wait 0.5");
        // Called directly after half a second, bypassing the locked entry that the first test
        // shows.
        CleanPageManager.Instance.StartMakeup();
        Fixture.Run("wait 1", "click Canvas/BottomText/Panel/Next", "wait 1.5");
        Assert.Contains("sound: Vo/story3_02", output.ToString());
        Fixture.Run("click Canvas/BottomText/Panel/Next", "wait 3");
        Assert.False(View.story.mainArmature.gameObject.activeSelf);
        Assert.True(View.story.mainArmature2.gameObject.activeSelf);
        Assert.False(View.story.mainArmature3.gameObject.activeSelf);

        // The mask drag plays mainArmature at animIndex 0 for a while and then switches it to 1.
        // By then the mask sound has played four times and the tool is back at anchored position
        // (0, 300).
        Fixture.Run("drag " + Bar + "Mask GameView/Container/Face", "wait 3");
        Assert.Equal(0f, View.mainArmature.animIndex);
        Fixture.Run("wait 7");
        Assert.Equal(1f, View.mainArmature.animIndex);
        Assert.Equal(4, Count(output.ToString(), "sound: Sounds/LV3/omask"));
        Assert.Equal(new Vector2(0, 300), ((RectTransform)View.tools[0].transform).anchoredPosition);
        Assert.True(View.tools[0].Complete);

        // Two soap drags, each onto a foam slot, must spawn at least ten foam objects. The Soap
        // button leaves the bar and the shower appears at full scale with a hand tip.
        Fixture.Run("drag " + Bar + "Soap " + Slots + "Foam1 1", "wait 1", "drag " + Bar + "Soap " + Slots + "Foam2 1", "wait 1.5");
        Transform foams = Host.Find("GameView/Container/Foams").transform;
        Assert.True(foams.childCount >= 10);
        Assert.Null(Host.Find(Bar + "Soap"));
        Assert.Equal(Vector3.one, View.tool1Shower.localScale);
        Assert.NotNull(Host.Find("Canvas/Bars/HandTip"));
        Fixture.Run("drag Canvas/Bars/Shower " + Slots + "Foam1 1", "wait 1");
        // One shower pass over Foam1 fades that slot to alpha 0. The second pass clears every
        // spawned foam and removes the shower.
        Assert.Equal(0f, Host.Find(Slots + "Foam1").GetComponent<Bone2D.Slot>().color.a);
        Fixture.Run("drag Canvas/Bars/Shower " + Slots + "Foam2 1", "wait 3");
        Assert.Equal(0, foams.childCount);
        Assert.Null(Host.Find("Canvas/Bars/Shower"));
        Assert.True(View.tools[1].Complete);

        // Each thorn plays the plier sound four times and shrinks the thorn to zero scale. The
        // tool completes only after both thorns, giving eight sounds in all.
        Fixture.Run("drag " + Bar + "Plier GameView/Container/Thorn1 2.5");
        Assert.Equal(4, Count(output.ToString(), "sound: Sounds/LV4/plier"));
        Assert.Equal(Vector3.zero, Host.Find("GameView/Container/Thorn1/Thorn").transform.localScale);
        Assert.False(View.tools[2].Complete);
        Fixture.Run("wait 1", "drag " + Bar + "Plier GameView/Container/Thorn2 2.5", "wait 4");
        Assert.Equal(8, Count(output.ToString(), "sound: Sounds/LV4/plier"));
        Assert.True(View.tools[2].Complete);

        // Each removed splinter piece reappears under the plate as Piece1 or Piece2. The tweezers
        // complete only after the second piece.
        Fixture.Run("drag " + Bar + "Tweezers " + Slots + "Splinter1/Piece", "wait 3");
        Assert.NotNull(Host.Find("Canvas/Plate/Pieces/Piece1"));
        Assert.Null(Host.Find(Slots + "Splinter1/Piece"));
        Assert.False(View.tools[3].Complete);
        Fixture.Run("drag " + Bar + "Tweezers " + Slots + "Splinter2/Piece", "wait 4.5");
        Assert.NotNull(Host.Find("Canvas/Plate/Pieces/Piece2"));
        Assert.True(View.tools[3].Complete);

        Fixture.Run("drag " + Bar + "Ointment " + Slots + "Rash/Spot", "wait 2.5");
        Fixture.Run("click Canvas/Bars/SecondBar/ScrollBar/Viewport/Content/OintmentIcons/Cream2", "wait 0.5");
        Assert.Equal(1, View.ointmentParent.GetComponent<Bone2D.Slot>().displayIndex);
        // After the ointment bar closes and eight seconds pass, the rash slot is fully clear and
        // all tools report Complete.
        Fixture.Run("click Canvas/Bars/SecondBar/CloseBtn", "wait 8");
        Assert.Equal(Color.clear, Host.Find(Slots + "Rash").GetComponent<Bone2D.Slot>().color);
        Assert.True(View.tools.All(t => t.Complete));

        Assert.Null(Host.Find(Bar));
        Assert.Contains("sound: Vo/story3fin_01", output.ToString());
        for (int line = 2; line <= 6; line++)
        {
            Fixture.Run("click Canvas/BottomText/Panel/Next", line == 6 ? "wait 4" : "wait 1.5");
            Assert.Contains("sound: Vo/story3fin_0" + line, output.ToString());
        }
        Assert.NotNull(Host.Find("GameView/FinishStory/UpPhone"));
        Assert.Equal(1, Count(output.ToString(), "sound: Sounds/LV4/message"));

        Fixture.Run("click Canvas/BottomText/Panel/Next", "wait 1");
        Transform content = Host.Find("Canvas/Phone/Mask/Content").transform;
        for (int i = 1; i <= 4; i++)
        {
            Fixture.Run("click Canvas/Phone/Mask", "wait 1.5");
            Assert.Contains("sound: Vo/message_0" + i, output.ToString());
            Assert.Equal(i, content.childCount);
            // Each tap on the phone adds one message. From the third message on, the content has
            // scrolled upward, so its y is positive.
            Assert.Equal(i >= 3, content.GetComponent<RectTransform>().anchoredPosition.y > 0);
        }
        Assert.Equal("Oh no! Is he OK?", content.GetChild(1).GetComponent<NewMessageBox>().messageText.text);
        Assert.Contains("sound: UI/all_done", output.ToString());
        Assert.Equal(4, UnlockManager.instance.GetUnlockMapLevel());
        Fixture.Run("wait 2");
        Assert.NotNull(Host.Find("Canvas/PresentPopup(Clone)/container/Presents/Present3"));
    }
}
