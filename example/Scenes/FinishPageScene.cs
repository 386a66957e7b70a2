/*
 * Build puts FinishPageManager on the canvas. It hangs the level 6 story under a game view, with a
 * story armature and a hidden Mia armature. The story gets a hidden Next button and a hidden
 * background whose Display holds the text. A bottom text, a skip button and top buttons are added
 * on the FinishUIController. The view is hidden only after the story is fully wired.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host;

static class FinishPageScene
{
    // The page sits on the canvas, so the lock's IapPopUp opens under Canvas.
    public static void Build()
    {
        GameObject canvas = UI("Canvas", null);
        FinishPageManager page = Add<FinishPageManager>(canvas);

        // The chained assignment sets the page's field and the local in one step.
        FinishGameViewController view = page.gameViewController = Add<FinishGameViewController>(UI("GameView", canvas.transform));
        Level6Story story = view.story = Add<Level6Story>(UI("Story", view.transform));
        // Eight animations, story0 to story7. Mia's armature gets nine, mia0 to mia8.
        story.StoryArmature = Arm("StoryArmature", story.transform, Enumerable.Range(0, 8).Select(i => "story" + i).ToArray());
        story.MiaArmature = Arm("MiaArmature", story.transform, Enumerable.Range(0, 9).Select(i => "mia" + i).ToArray());
        story.MiaArmature.gameObject.SetActive(false);
        story.dialogueCsv = Text("Dialogue/Level6Story");
        story.headIcons = new[] { Resources.Load<Sprite>("Level6/head_mia"), Resources.Load<Sprite>("Level6/head_teacher") };
        story.next = Btn("Next", canvas.transform, story.OnNext).transform;
        story.next.gameObject.SetActive(false);
        story.nextBG = UI("NextBG", canvas.transform, typeof(Image)).GetComponent<Image>();
        story.nextBG.gameObject.SetActive(false);
        // Display sits under NextBG, and nextText sits under Display.
        story.nextDisplay = UI("Display", story.nextBG.transform).GetComponent<RectTransform>();
        story.nextText = UI("Text", story.nextDisplay, typeof(Text)).GetComponent<Text>();
        view.gameObject.SetActive(false);

        // This page's bottom text is built with the extra name "NextLine".
        story.bottomText = Bottom(canvas.transform, "NextLine");
        Btn("SkipBtn", canvas.transform, story.SkipAll);

        TopButtons(page.uiController = Add<FinishUIController>(UI("Top", canvas.transform)));
    }
}
