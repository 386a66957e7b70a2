using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the tools of the current level, each ticked once it is complete.
/// </summary>
public class CheckListPopup : BasePopUp
{
    /// <summary>
    /// Inactive row copied once per tool; it holds an "Icon" image and a "Tick".
    /// </summary>
    public RectTransform itemTemplate;

    protected override void OnStart()
    {
        foreach (var tool in CurrentTools())
        {
            var item = Instantiate(itemTemplate, itemTemplate.parent);
            item.gameObject.SetActive(true);
            item.Find("Icon").GetComponent<Image>().sprite = tool.GetComponent<Image>().sprite;
            item.Find("Tick").gameObject.SetActive(tool.Complete);
        }
    }

    static UIToolCompleteCheck[] CurrentTools()
    {
        switch (GamePageManager.gamePageInstance)
        {
            case SwimPageManager page:
                return page.gameViewController.tools;
            case CleanPageManager page:
                return page.gameViewController.tools;
            case WashPageManager page:
                return page.gameViewController.tools;
            default:
                return null;
        }
    }
}
