/*
 * Drives single game components through Fixture commands and checks both their object state and
 * the lines they log, such as "sound: ..." and "scene: ...". Each test starts a scene, advances
 * time with "wait" and acts with "click" and "drag". The asserted values therefore depend on the
 * delays between commands. Count tallies whole output lines, and Start brings up one closing
 * story.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    const string Next = "click Canvas/BottomText/Panel/Next";

    /// <summary>
    /// Matches only whole lines equal to line, allowing a trailing carriage return: the text is
    /// escaped and anchored with ^ and $ in multiline mode, so "quit" does not match "quitting" and
    /// each logged call counts once.
    /// </summary>
    static int Count(string output, string line) => Regex.Matches(output, "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;

    // The scene starts a closing story as the level views do: activate it, then StartStory.
    static T Start<T>() where T : LevelStoryBase
    {
        // The story object must be a child of "Stories" named exactly after the class, or Find
        // returns nothing to start.
        T story = Host.Find("Stories").transform.Find(typeof(T).Name).GetComponent<T>();
        story.gameObject.SetActive(true);
        story.StartStory();
        return story;
    }

    /// <summary>
    /// Walks the three lines of the level 2 ending. For each line it checks the voice clip, the
    /// armature state (current or next, to allow a pending transition) and the head icon, which
    /// shows the friend only on the second line. OnStoryEnd fires only once the finish armature has
    /// reached x = -8, about six seconds after the last click.
    /// </summary>
    [Fact]
    public void Level2FinishStoryPlaysThreeLinesThenRidesOff()
    {
        var o = Fixture.Start("Components");
        Fixture.Run("wait 0.1");
        var story = Start<Level2FinishStory>();
        int ended = 0;
        story.OnStoryEnd += () => ended++;
        var mia = story.mainArmature;
        Fixture.Run("wait 0.5");
        Assert.Equal(Vector3.one, mia.transform.localScale);
        Assert.True(story.storybg.gameObject.activeSelf);
        string[] anims = { "30", "28", "32" };
        for (int i = 0; i < 3; i++)
        {
            if (i > 0)
            {
                Fixture.Run(Next, "wait 0.5");
            }
            Assert.Contains("sound: Vo/story2fin_0" + (i + 1), o.ToString());
            Assert.True(mia.animator.GetNextAnimatorStateInfo(0).IsName(anims[i]) || mia.animator.GetCurrentAnimatorStateInfo(0).IsName(anims[i]));
            Assert.Equal(i == 1 ? "head_friend" : "head_mia", story.bottomText.headIcon.sprite.name);
        }
        Fixture.Run(Next, "wait 1");
        // Compared with == so that a destroyed Unity object counts as null; Assert.Null would
        // check only the reference.
        Assert.True(mia == null);
        Assert.Equal(Vector3.one, story.finishArmature.transform.localScale);
        Assert.Contains("sound: Sounds/LV2/ding", o.ToString());
        Assert.Equal(0, ended);
        Fixture.Run("wait 5");
        Assert.Equal(-8f, story.finishArmature.transform.localPosition.x, 3);
        Assert.Equal(1, ended);
    }

    /// <summary>
    /// The armature must be at x = 0 and in state "79" 1.3 s in, and the voice line must have
    /// played by 3.9 s. One Next click after the line then ends the story exactly once.
    /// </summary>
    [Fact]
    public void Level5FinishStorySlidesInAndPlaysItsLine()
    {
        var o = Fixture.Start("Components");
        Fixture.Run("wait 0.1");
        var story = Start<Level5FinishStory>();
        int ended = 0;
        story.OnStoryEnd += () => ended++;
        Fixture.Run("wait 1.2");
        Assert.Equal(0f, story.mainArmature.transform.localPosition.x, 3);
        Assert.True(story.mainArmature.animator.GetCurrentAnimatorStateInfo(0).IsName("79"));
        Fixture.Run("wait 2.6");
        Assert.Contains("sound: Vo/story5fin_01", o.ToString());
        Assert.Equal("head_mia", story.bottomText.headIcon.sprite.name);
        Fixture.Run("wait 1", Next, "wait 0.1");
        Assert.Equal(1, ended);
    }

    /// <summary>
    /// The second click comes 0.3 s into the pump animation and must be ignored, so only one pump
    /// sound is logged. OnInflatorWorkDone fires once the animation is back at idle, and after that
    /// a new click pumps again.
    /// </summary>
    [Fact]
    public void InflatorPumpsOncePerTouch()
    {
        var o = Fixture.Start("Components");
        var pump = Object.FindObjectOfType<Inflator>();
        int done = 0;
        Fixture.Run("wait 0.1");
        pump.OnInflatorWorkDone.AddListener(() => done++);
        Fixture.Run("click Inflator", "wait 0.3", "click Inflator");
        Assert.Equal(1, Count(o.ToString(), "sound: Sounds/LV2/pump"));
        Assert.True(pump.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("pump"));
        Fixture.Run("wait 1");
        Assert.Equal(1, done);
        Assert.True(pump.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle"));
        Fixture.Run("click Inflator", "wait 1.1");
        Assert.Equal(2, Count(o.ToString(), "sound: Sounds/LV2/pump"));
        Assert.Equal(2, done);
    }

    /// <summary>
    /// The onHover listeners sample the arrows during the drag, because both arrows are hidden
    /// again after the drop. Once Target is deactivated its arrow is gone within 0.6 s, which is
    /// why the first listener checks arrow for null.
    /// </summary>
    [Fact]
    public void TargetArrowsShowWhileToolIsDragged()
    {
        Fixture.Start("Components");
        Fixture.Run("wait 0.1");
        var tool = Object.FindObjectOfType<CollisionTriggerTool>();
        var target = Host.Find("Target");
        var target3 = Object.FindObjectOfType<HandleTarget3>();
        GameObject arrow = target.transform.Find("Arrow").gameObject;
        bool shown = false, shown3 = false;
        tool.onHover.AddListener(t => shown = arrow != null && arrow.activeSelf);
        tool.onHover.AddListener(t => shown3 = target3.arrow.activeSelf);
        Fixture.Run("drag Canvas/Tool Target");
        Assert.True(shown && shown3);
        Assert.False(arrow.activeSelf);
        Assert.False(target3.arrow.activeSelf);
        Assert.Same(target3.GetComponent<Collider2D>(), target3.col);

        target.SetActive(false);
        Fixture.Run("wait 0.6");
        Assert.True(arrow == null);
        shown3 = false;
        Fixture.Run("drag Canvas/Tool Target3");
        Assert.True(shown3);
        Assert.False(target3.arrow.activeSelf);
    }

    // The level's story is skipped, so the tool bar is up; then its Progress button opens the checklist.
    // Level 4 is behind the lock: the test starts it itself.
    [Theory]
    [InlineData("StoryPage")]
    [InlineData("WashPage")]
    public void ChecklistTicksCompleteTools(string scene)
    {
        Fixture.Start(scene);
        Fixture.Run("wait 0.5");
        UIToolCompleteCheck[] tools;
        // The tools are read only after StartMakeFood and its 7 s wait, when the wash game view is
        // up.
        if (scene == "WashPage")
        {
            WashPageManager.Instance.StartMakeFood();
            Fixture.Run("wait 7");
            tools = WashPageManager.Instance.gameViewController.tools;
        }
        else
        {
            tools = SwimPageManager.Instance.gameViewController.tools;
        }
        Fixture.Run("click Canvas/SkipBtn", "wait 5");
        // Marking only tools 0 and 2 leaves tool 1 open, so the true, false, true pattern shows
        // that each tick follows its own tool rather than all being on or all off.
        tools[0].SendMessage("OnComplete");
        tools[2].SendMessage("OnComplete");
        Fixture.Run("click Canvas/UI/Progress", "wait 0.5");
        var popup = Object.FindObjectOfType<CheckListPopup>();
        var items = popup.itemTemplate.parent.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
        Assert.Equal(tools.Length, items.Length);
        Assert.Equal(tools.Select(t => t.Complete), items.Select(i => i.Find("Tick").gameObject.activeSelf));
        Assert.Equal(new[] { true, false, true }, tools.Take(3).Select(t => t.Complete));
        Assert.Equal(tools.Select(t => t.GetComponent<Image>().sprite), items.Select(i => i.Find("Icon").GetComponent<Image>().sprite));
    }

    /// <summary>
    /// Presents 0, 2, 3 and 4 are stored as got, so finishing the makeup level shows only present 1
    /// and turns AllPresentGot true. The map loads only after Close. A second completion, with
    /// every present got, shows no popup and goes to the map by itself.
    /// </summary>
    [Fact]
    public void PresentPopupGivesPresentThenAllGotGoesToMap()
    {
        var o = Fixture.Reset();
        foreach (int level in new[] { 0, 2, 3, 4 })
        {
            PlayerPrefs.SetInt("PresentGot" + level, 1);
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene("MakeupPage");
        Fixture.Run("wait 0.5");
        Assert.False(PresentPopupController.AllPresentGot);
        MakeupPageManager.Instance.SetLevelComplete();
        Fixture.Run("wait 2.5");
        var presents = Object.FindObjectOfType<PresentPopupController>().presents.transform;
        Assert.Equal(new[] { false, true, false, false, false }, presents.Cast<Transform>().Select(t => t.gameObject.activeSelf));
        Assert.True(PresentPopupController.AllPresentGot);
        Assert.DoesNotContain("scene: MapPage", o.ToString());
        Fixture.Run("click Canvas/PresentPopup(Clone)/container/Close", "wait 1.5");
        Assert.Contains("scene: MapPage", o.ToString());

        UnityEngine.SceneManagement.SceneManager.LoadScene("MakeupPage");
        Fixture.Run("wait 0.5");
        MakeupPageManager.Instance.SetLevelComplete();
        Fixture.Run("wait 3");
        Assert.True(Object.FindObjectOfType<PresentPopupController>() == null);
        Assert.Equal(2, Count(o.ToString(), "scene: MapPage"));
    }
}
