using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host;

static class FinishPageScene
{
    // The page sits on the canvas, so the lock's IapPopUp opens under Canvas.
    public static void Build()
    {
        GameObject canvas = UI("Canvas", null, typeof(Canvas));
        FinishPageManager page = Add<FinishPageManager>(canvas);

        FinishGameViewController view = page.gameViewController = Add<FinishGameViewController>(UI("GameView", canvas.transform));
        Level6Story story = view.story = Add<Level6Story>(UI("Story", view.transform));
        view.mainArmature = Arm("Main", view.transform, new[] { "idle" });
        story.StoryArmature = Arm("StoryArmature", story.transform, Enumerable.Range(0, 8).Select(i => "story" + i).ToArray());
        story.MiaArmature = Arm("MiaArmature", story.transform, Enumerable.Range(0, 9).Select(i => "mia" + i).ToArray());
        story.MiaArmature.gameObject.SetActive(false);
        story.dialogueCsv = Text("Dialogue/Level6Story");
        story.headIcons = new[] { Resources.Load<Sprite>("Level6/head_mia"), Resources.Load<Sprite>("Level6/head_teacher") };
        story.next = Btn("Next", canvas.transform, story.OnNext).transform;
        story.next.gameObject.SetActive(false);
        story.nextBG = UI("NextBG", canvas.transform, typeof(Image)).GetComponent<Image>();
        story.nextBG.gameObject.SetActive(false);
        story.nextDisplay = UI("Display", story.nextBG.transform).GetComponent<RectTransform>();
        story.nextText = UI("Text", story.nextDisplay, typeof(Text)).GetComponent<Text>();
        view.gameObject.SetActive(false);

        BottomText bar = story.bottomText = Add<BottomText>(UI("BottomText", canvas.transform));
        bar.panel = UI("Panel", bar.transform);
        bar.headIcon = UI("Head", bar.panel.transform, typeof(Image)).GetComponent<Image>();
        bar.headIcon.transform.localPosition = new Vector3(-600, 0, 0);
        bar.text = UI("Text", bar.panel.transform, typeof(Text)).GetComponent<Text>();
        Btn("NextLine", bar.panel.transform, bar.OnClickNext);
        Btn("SkipBtn", canvas.transform, story.SkipAll);

        FinishUIController ui = page.uiController = Add<FinishUIController>(UI("Top", canvas.transform));
        ui.btnHome = Btn("Home", ui.transform, null).GetComponent<RectTransform>();
        ui.btnStore = Btn("Store", ui.transform, null).GetComponent<RectTransform>();
        ui.btnMoregame = Btn("More", ui.transform, null).GetComponent<RectTransform>();
        ui.handTip = UI("HandTip", ui.transform).GetComponent<RectTransform>();
        UI("Hand", ui.handTip, typeof(Image));
        ui.handTip.gameObject.SetActive(false);
        foreach (RectTransform b in new[] { ui.btnHome, ui.btnStore, ui.btnMoregame })
        {
            b.anchoredPosition = new Vector2(b.anchoredPosition.x, 100);
        }
    }
}
