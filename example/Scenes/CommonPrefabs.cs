/*
 * Prefabs registers pages' shared prefabs: loading, block layer, star image and four popups. Each
 * popup's buttons, built in its container, call that popup's own handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using static Host;

// Prefabs that many pages open.
static class CommonPrefabs
{
    public static void Prefabs()
    {
        Prefab("Loading", typeof(PelriVik.Loading));
        Prefab("BlockLayer2");
        Prefab("StarAnimImage");

        ConfirmPopUpController confirm = Popup<ConfirmPopUpController>("ConfirmPopUp");
        // The label keeps a reference to its Text component instead of the GameObject.
        confirm.txtInfo = UI("txtInfo", confirm.container, typeof(Text)).GetComponent<Text>();
        Btn("Yes", confirm.container, confirm.OnYes);
        Btn("No", confirm.container, confirm.OnNo);

        IapPopUp iap = Popup<IapPopUp>("IapPopUp");
        iap.txtInfo = UI("txtInfo", iap.container, typeof(Text)).GetComponent<Text>();
        Btn("Buy", iap.container, iap.OnClickBuy);
        Btn("Close", iap.container, iap.OnClickClose);

        PresentPopupController present = Popup<PresentPopupController>("PresentPopup");
        present.presents = Add<DisplayGameObjects>(UI("Presents", present.container));
        // Five present slots, Present1 to Present5, are grouped under the DisplayGameObjects.
        for (int i = 0; i < 5; i++)
        {
            UI("Present" + (i + 1), present.presents.transform);
        }
        Btn("Close", present.container, present.Close);

        CheckListPopup checklist = Popup<CheckListPopup>("MakeupChecklistPopup");
        // One list item with an icon and a tick. It is built inside List, left inactive and stored
        // as the template.
        GameObject item = UI("Item", UI("List", checklist.container).transform);
        UI("Icon", item.transform, typeof(Image));
        UI("Tick", item.transform);
        item.SetActive(false);
        checklist.itemTemplate = item.GetComponent<RectTransform>();
        Btn("Close", checklist.container, checklist.Close);
    }
}
