using System;
using UnityEngine;

/// <summary>
/// Gives the present of the level just finished; closing it goes to the map.
/// </summary>
public class PresentPopupController : BasePopUp
{
    /// <summary>
    /// The levels that give a present, in the order of the children of presents.
    /// </summary>
    static readonly Type[] LevelPages =
    {
        typeof(SwimPageManager), typeof(MakeupPageManager), typeof(CleanPageManager),
        typeof(WashPageManager), typeof(ClassPageManager)
    };

    public DisplayGameObjects presents;

    public static bool AllPresentGot
    {
        get
        {
            for (int i = 0; i < LevelPages.Length; i++)
            {
                if (PlayerPrefs.GetInt("PresentGot" + i) == 0)
                {
                    return false;
                }
            }
            return true;
        }
    }

    protected override void OnStart()
    {
        int index = Array.IndexOf(LevelPages, GamePageManager.gamePageInstance.GetType());
        PlayerPrefs.SetInt("PresentGot" + index, 1);
        presents.displayIndex = index;
    }

    protected override void OnClose()
    {
        Loading.Create("MapPage", 0.5f);
    }
}
