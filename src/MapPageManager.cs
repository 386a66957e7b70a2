/*
 * Initialises the map view and UI, starts their intro animations once loading is removed, and
 * shows the rate-us popup when the completed-level count is a positive multiple of three and
 * GetRateused returns false.
 */
using UnityEngine;

public class MapPageManager : GamePageManager
{
    public static MapPageManager Instance;

    [Space]
    public MapPageViewController viewController;
    public MapUIController uiController;

    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        viewController.Init();
        uiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        viewController.StartCoroutine(viewController.ShowAnim());
        uiController.StartCoroutine(uiController.ShowUI());
        
        int count = UnlockManager.instance.GetLvCompleteCount();
        if (count > 0 && count % 3 == 0
            && !UnlockManager.instance.GetRateused())
        {
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        }
    }



}
