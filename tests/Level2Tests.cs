/*
 * Plays the MakeupPage scene end to end with Fixture's scripted clicks, drags and waits, and
 * checks scene state and captured output after each step. Fixture.Start loads the page and returns
 * an object whose text collects lines such as "sound: ...", so an assertion after a Run sees
 * everything logged up to that point. The first test plays the story and then uses the five bar
 * tools in order, checking each tool only once the one before it has completed. The second test
 * skips the story and exercises the bike paint popup's pens, patterns, colours, stickers and
 * clear-all confirmation.
 */
using System.Linq;
using Bone2D;
using UnityEngine;
using Xunit;

public class Level2Tests
{
    /// <summary>
    /// Path prefixes are joined directly to child names, so each one must keep its trailing slash
    /// to form a valid Host.Find path.
    /// </summary>
    const string Bar = "Canvas/UI/FirstBar/";
    const string Slots = "GameView/Container/Mia/slots/";
    const string Bottle = "Canvas/MagicBottlePopup(Clone)/container/";
    const string Bike = "Canvas/BikePaintPopup(Clone)/container/";

    /// <summary>
    /// Read through the page manager's singleton on every access, so it always reflects the live
    /// controller of the loaded page.
    /// </summary>
    static MakeupGameViewController View => MakeupPageManager.Instance.gameViewController;

    static T Get<T>(string path) where T : Component => Host.Find(path).GetComponent<T>();

    [Fact]
    public void PlaysStoryAndFiveToolsToCompletion()
    {
        var o = Fixture.Start("MakeupPage");
        const string Next = "click Canvas/BottomText/Panel/Next";
        // Four Next clicks with half-second gaps. The following assertion checks that the fifth
        // story voice line has not started within that time.
        Fixture.Run("wait 0.5", Next, "wait 0.5", Next, "wait 0.5", Next, "wait 0.5", Next, "wait 0.5");
        Assert.DoesNotContain("sound: Vo/story2_05", o.ToString());
        // The 4 and 12 second waits let the story run on. By the end the slap and story2_08 lines
        // have been logged and armatureStory2 has replaced armatureStory.
        Fixture.Run("wait 4", Next, "wait 0.5", Next, "wait 0.5", Next, "wait 12");
        Assert.Contains("sound: Vo/slap", o.ToString());
        Assert.Contains("sound: Vo/story2_08", o.ToString());
        Assert.False(View.story.armatureStory.gameObject.activeSelf);
        Assert.True(View.story.armatureStory2.gameObject.activeSelf);
        Fixture.Run(Next, "wait 3");
        // The third argument is xUnit's precision in decimal places, so the bar's x position must
        // equal 85 to three decimals.
        Assert.Equal(85, MakeupPageManager.Instance.uiController.firstBar.anchoredPosition.x, 3);

        // After the cream drag, picking the second ointment icon must set the ointment slot's
        // displayIndex to 1.
        Fixture.Run("drag " + Bar + "OintmentTool GameView/Container/Body/Cream", "wait 2.5",
            "click Canvas/UI/SecondBar/ScrollBar/Viewport/Content/OintmentIcons/Ointment2");
        Assert.Equal(1, View.ointmentParent.GetComponent<Slot>().displayIndex);
        Fixture.Run("click Canvas/UI/SecondBar/Close", "wait 3");
        // While the first tool is finishing, the second tool's UITouchScale stays disabled. It is
        // enabled only after the cream has faded to alpha 0 and tools[0] reports Complete.
        Assert.False(View.tools[1].GetComponent<UITouchScale>().enabled);
        Fixture.Run("wait 3");
        Assert.Equal(0, Get<SpriteRenderer>("GameView/Container/Body/Cream").color.a);
        Assert.True(View.tools[0].Complete);
        Assert.True(View.tools[1].GetComponent<UITouchScale>().enabled);
        // A done cream tool dragged again and let go does not finish a second tool.
        Fixture.Run("drag " + Bar + "OintmentTool GameView/Container/Body", "wait 3");
        // tools[2] still not accepting touch shows that the repeated drop did not advance the
        // sequence.
        Assert.False(View.tools[2].touchEnable);

        Fixture.Run("click " + Bar + "MagicBottle", "wait 0.5");
        var popup = Object.FindObjectOfType<MagicBottlePopupController>();
        // The bottles are dropped in the order 2, 1, 3, with four seconds for each bowl animation.
        // The targets then read displayIndex 1, 0, 2 in child order, which is each bottle's number
        // minus one.
        foreach (string b in new[] { "Bottle2", "Bottle1", "Bottle3" })
        {
            Fixture.Run("drag " + Bottle + "Bottles/" + b + " " + Bottle + "Bowl", "wait 4");
        }
        Assert.Contains("OnBowlAnimationDone: 3", o.ToString());
        Assert.Equal(new[] { 1, 0, 2 }, popup.targetBottlesParent.Cast<Transform>().Select(t => t.GetComponent<DisplaySpriteFrames>().displayIndex));
        Assert.Equal(Color.blue, popup.waterMat.GetColor("_Color"));
        Fixture.Run("wait 1", "drag " + Bottle + "Spoon " + Bottle + "Bowl", "wait 11");
        // Unity overloads == so that a destroyed object compares equal to null. Assert.Null would
        // only test the C# reference, which is why these checks use Assert.True(x == null).
        Assert.True(popup == null);
        Fixture.Run("drag " + Bar + "MagicBottleDrag GameView/Container/FishToManBox", "wait 10");
        Assert.Contains("sound: Sounds/LV1/magic_tail", o.ToString());
        Assert.True(View.toolMagicBottleDrag == null);
        Assert.True(View.tools[1].Complete);
        // Once the bottle tool is complete, clicking its bar button again must not open a new
        // popup.
        Fixture.Run("click " + Bar + "MagicBottle", "wait 0.5");
        Assert.True(Object.FindObjectOfType<MagicBottlePopupController>() == null);

        // Each tweezer drop onto a scale slot zooms the container to 1.5. Three seconds later it
        // is back at 1. This repeats for Sscale1 to Sscale3.
        for (int i = 1; i <= 3; i++)
        {
            Fixture.Run("drag " + Bar + "TweezerTool " + Slots + "Sscale" + i + "/Scale");
            Assert.Equal(1.5f, View.container.localScale.x, 3);
            Fixture.Run("wait 3");
            Assert.Equal(1f, View.container.localScale.x, 3);
        }
        Assert.All(View.plate.pieces.Cast<Transform>(), p => Assert.True(p.gameObject.activeSelf));
        Fixture.Run("wait 2");
        Assert.True(View.tools[2].Complete);

        Armature gun = View.tools[3].GetComponentInChildren<Armature>();
        float shooting = 0;
        // The listener records the gun's animIndex while it hovers a target. The final assertion
        // expects 1 during the hover and 0 once the tool has finished.
        View.tools[3].GetComponent<CollisionTriggerTool>().onHover.AddListener(t => shooting = gun.animIndex);
        Fixture.Run("drag " + Bar + "GunTool " + Slots + "Fscale1/Spot 1.3", "drag " + Bar + "GunTool " + Slots + "Fscale2/Spot 1.3", "wait 4");
        // Both spots must have lost all their children, so the summed child count is 0.
        Assert.Equal(0, Host.Find(Slots + "Fscale1").transform.childCount + Host.Find(Slots + "Fscale2").transform.childCount);
        Assert.True(View.tools[3].Complete);
        Assert.Equal(new[] { 1f, 0f }, new[] { shooting, gun.animIndex });

        Fixture.Run("drag " + Bar + "ShoesTool GameView/Container/Feet", "wait 3");
        Assert.Equal(0, Get<Slot>(Slots + "MshoesL").displayIndex);
        Assert.Equal(0, Get<Slot>(Slots + "MshoesR").displayIndex);
        Assert.Contains("sound: UI/all_done", o.ToString());
        // Finishing the shoes completes the level: the all_done sound plays, map level 3 unlocks,
        // the completion count becomes 1, and two seconds later the present popup appears.
        Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
        Fixture.Run("wait 2");
        Assert.NotNull(Host.Find("Canvas/PresentPopup(Clone)"));
    }

    [Fact]
    public void BikePaintDrawsPatternsColoursAndStickers()
    {
        var o = Fixture.Start("MakeupPage");
        // The skip button bypasses the story; after three seconds the Bike button opens the paint
        // popup.
        Fixture.Run("click Canvas/SkipBtn", "wait 3", "click " + Bar + "Bike", "wait 1.5");
        var popup = Object.FindObjectOfType<BikePaintPopupController>();
        // The test reads pixels straight from the texture behind the paint sprite, so pen strokes
        // are expected to write into this very texture.
        Texture2D canvas = popup.bandagePaint.GetComponent<SpriteRenderer>().sprite.texture;

        Fixture.Run("click " + Bike + "SecondContent/PencilIcons/Pen_6", "drag " + Bike + "Bike/Painter " + Bike + "Color");
        Assert.Equal(new Color32(0, 196, 0, 255), (Color32)canvas.GetPixel(400, 256));
        // The pen named Pen_-1 is checked at two points on its stroke. Both must be
        // non-transparent and must hold different colours.
        Fixture.Run("click " + Bike + "SecondContent/PencilIcons/Pen_-1", "drag " + Bike + "Bike/Painter " + Bike + "Pencil");
        Color a = canvas.GetPixel(356, 299);
        Color b = canvas.GetPixel(456, 342);
        Assert.True(a.a > 0 && b.a > 0 && a != b);

        Fixture.Run("click " + Bike + "Pattern", "wait 1.2", "click " + Bike + "SecondContent/PatternIcons/Pattern_2");
        Assert.Equal(8, popup.pattern.sprite.texture.width);
        Fixture.Run("click " + Bike + "Color", "wait 1.2", "click " + Bike + "SecondContent/ColorIcons/Color_2");
        Assert.Equal(new[] { 64f, 0.9f, 1f }, new[] { "_Hue", "_Saturation", "_Value" }.Select(popup.colorMat.GetFloat));

        Fixture.Run("click " + Bike + "Sticker", "wait 1.2");
        // Twenty-one sticker clicks leave only 20 stickers and play the error sound, so the
        // container holds at most 20.
        for (int i = 0; i < 21; i++)
        {
            Fixture.Run("click " + Bike + "SecondContent/StickerIcons/Sticker_1");
        }
        Fixture.Run("wait 0.5");
        Assert.Equal(20, popup.stickerContainer.childCount);
        Assert.Contains("sound: UI/Error", o.ToString());
        // Dragging a placed sticker onto Close removes it, which brings the count from 20 to 19.
        Fixture.Run("drag " + Bike + "Bike/Stickers/sticker1 " + Bike + "Close", "wait 1");
        Assert.Equal(19, popup.stickerContainer.childCount);

        // Answering No to the clear-all confirmation leaves stickers, hue and paint as they were.
        // Answering Yes removes every sticker, resets the hue to 105, clears the pattern and makes
        // the painted pixel transparent.
        Fixture.Run("click " + Bike + "ClearAll", "wait 0.5", "click Canvas/ConfirmPopUp(Clone)/container/No", "wait 0.5");
        Assert.Equal(19, popup.stickerContainer.childCount);
        Assert.Equal(64f, popup.colorMat.GetFloat("_Hue"));
        Assert.Equal(1, canvas.GetPixel(400, 256).a);
        Fixture.Run("click " + Bike + "ClearAll", "wait 0.5", "click Canvas/ConfirmPopUp(Clone)/container/Yes", "wait 0.5");
        Assert.Equal(0, popup.stickerContainer.childCount);
        Assert.Equal(105f, popup.colorMat.GetFloat("_Hue"));
        Assert.True(popup.pattern.sprite == null);
        Assert.Equal(0, canvas.GetPixel(400, 256).a);
    }
}
