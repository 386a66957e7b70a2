/*
 * Build sets up a canvas and one bottom text shared by two finish stories, both made through
 * Story. It places a touchable pump at the root and a canvas drag tool aimed at two Target boxes;
 * the lower box also gets HandleTarget3. Story fills the fields every story needs. Target builds
 * each box with its hidden arrow.
 */
using UnityEngine;
using static Host;

// Test scene for parts no page holds: two closing stories (inactive until started), the pump, and a
// drag tool with two arrowed targets.
static class ComponentsScene
{
    public static void Build()
    {
        GameObject canvas = UI("Canvas", null);
        BottomText bottom = Bottom(canvas.transform);
        Sprite[] heads = { Resources.Load<Sprite>("Story/head_mia"), Resources.Load<Sprite>("Story/head_friend") };
        Transform stories = Obj("Stories").transform;

        Level2FinishStory story2 = Story<Level2FinishStory>("Level2FinishStory", stories, bottom, heads);
        story2.mainArmature = Arm("Mia", story2.transform, new[] { "30", "28", "32" });
        story2.finishArmature = Arm("Friend", story2.transform, new[] { "ride" });
        // Both story armatures start at zero scale instead of being deactivated.
        story2.mainArmature.transform.localScale = Vector3.zero;
        story2.finishArmature.transform.localScale = Vector3.zero;
        // The friend starts 8 units right of the story's origin.
        story2.finishArmature.transform.localPosition = new Vector3(8, 0, 0);
        story2.storybg = Bg(story2.transform);

        Level5FinishStory story5 = Story<Level5FinishStory>("Level5FinishStory", stories, bottom, heads);
        story5.mainArmature = Arm("Mia", story5.transform, new[] { "idle", "79" });
        story5.mainArmature.transform.localPosition = new Vector3(-7.68f, 0, 0);
        story5.storybg = Bg(story5.transform);

        GameObject pump = Arm("Inflator", null, new[] { "idle", "pump" }).gameObject;
        pump.transform.localPosition = new Vector3(-5, 3, 0);
        Add<SpriteTouch>(pump);
        // The pump starts touchable.
        Add<Inflator>(pump).touchEnable = true;

        Collider2D target3 = Target("Target3", -3);
        Add<HandleTarget3>(target3.gameObject);
        // The tool sits at (-5, -2). Its targets sit at x 3, one at y 0 and one at y -3.
        Tool("Tool", canvas.transform, -5, -2, null, Target("Target", 0), target3);
    }

    /// <summary>
    /// Makes an inactive story. Its dialogue path is taken from its name, so Level2FinishStory
    /// reads Dialogue/Level2FinishStory.
    /// </summary>
    static T Story<T>(string name, Transform parent, BottomText bottom, Sprite[] heads) where T : LevelStoryBase
    {
        T story = Add<T>(Obj(name, parent));
        story.gameObject.SetActive(false);
        story.bottomText = bottom;
        story.dialogueCsv = Text("Dialogue/" + name);
        story.headIcons = heads;
        return story;
    }

    static SpriteRenderer Bg(Transform parent)
    {
        SpriteRenderer bg = Child<SpriteRenderer>("StoryBg", parent);
        bg.gameObject.SetActive(false);
        return bg;
    }

    // A target whose arrow (child "Arrow") shows while a tool that can reach it is dragged.
    static Collider2D Target(string name, float y)
    {
        // The box has no parent, so it sits at the scene root with size 1.
        BoxCollider2D box = Box(name, null, 3, y, 1);
        GameObject arrow = Obj("Arrow", box.transform);
        arrow.SetActive(false);
        Add<HandleTarget>(box.gameObject).arrow = arrow;
        return box;
    }
}
