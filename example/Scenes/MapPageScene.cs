/*
 * Builds the level map page: a canvas holding the page manager, a map view with one numbered
 * button and one lock per level scene, and a top bar whose buttons TopButtons wires to a
 * MapUIController.
 */
using UnityEngine;
using static Host;

static class MapPageScene
{
    static readonly string[] Levels = { "StoryPage", "MakeupPage", "CleanPage", "WashPage", "ClassPage", "FinishPage" };

    // The page sits on the canvas, so the rate-us popup opens under Canvas.
    public static void Build()
    {
        GameObject canvas = UI("Canvas", null);
        MapPageManager page = Add<MapPageManager>(canvas);
        MapPageViewController view = page.viewController = Add<MapPageViewController>(UI("Map", canvas.transform));
        view.levelScenes = Levels;
        view.levelButtons = new RectTransform[Levels.Length];
        view.levelLocks = new GameObject[Levels.Length];
        for (int i = 0; i < Levels.Length; i++)
        {
            // Copied on each pass so that every lambda keeps its own number. Level1 passes 1 and
            // leads to StoryPage, and Level6 passes 6.
            int level = i + 1;
            view.levelButtons[i] = Btn("Level" + level, view.transform, () => view.OnClickLevel(level)).GetComponent<RectTransform>();
            view.levelLocks[i] = UI("Lock", view.levelButtons[i]);
        }
        TopButtons(page.uiController = Add<MapUIController>(UI("Top", canvas.transform)));
    }
}
