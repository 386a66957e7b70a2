/*
 * Build puts HomePageManager on the canvas with its buttons. Only Play starts visible; Privacy,
 * RateUs, Store, Reset and More come from Small and start hidden. Store and More get no click
 * handler. The logo armature starts hidden, and an eleven-animation armature sits at the root.
 * Prefabs builds the rate popup with Rate and Later buttons.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host;

static class HomePageScene
{
    // The page sits on the canvas, so popups (opened under the page) are children of Canvas.
    public static void Build()
    {
        GameObject canvas = UI("Canvas", null);
        HomePageManager page = Add<HomePageManager>(canvas);
        Transform buttons = UI("Buttons", canvas.transform).transform;
        page.btnPrivacy = Small("Privacy", buttons, page.OnClickPrivacy);
        page.btnRateUs = Small("RateUs", buttons, page.OnClickRateus);
        // Play keeps a RawImage and carries a particle system child.
        page.btnPlay = Btn("Play", buttons, page.OnClickPlay, typeof(RawImage)).GetComponent<RawImage>();
        Obj("Particle", page.btnPlay.transform, typeof(ParticleSystem));
        page.btnStore = Small("Store", buttons, null);
        page.btnReset = Small("Reset", buttons, page.OnClickReset);
        page.btnMore = Small("More", buttons, null);
        page.logo = Obj("Logo", null, typeof(LogoController));
        Arm("Armature", page.logo.transform, new[] { "logo" }, 2f);
        page.logo.SetActive(false);
        // anim0 to anim10, made at the scene root rather than on the canvas.
        page.anim = Arm("Anim", null, Enumerable.Range(0, 11).Select(i => "anim" + i).ToArray(), 3f);
        page.androidPrivacyUrl = "https://www.example.com/privacy";
    }

    // A small home button: hidden until the intro pops it in (UIEffect).
    static RawImage Small(string name, Transform parent, UnityAction click)
    {
        // Each small button gets a RawImage and a UIEffect and starts inactive. The RawImage is
        // returned for the page's field.
        Button b = Btn(name, parent, click, typeof(RawImage), typeof(UIEffect));
        b.gameObject.SetActive(false);
        return b.GetComponent<RawImage>();
    }

    public static void Prefabs()
    {
        RateUsPopUp rate = Popup<RateUsPopUp>("RateUsPopUp");
        rate.storeUrl = "https://play.google.com/store/apps/details?id=com.pelrivik.kids";
        Btn("Rate", rate.container, rate.OnRate);
        Btn("Later", rate.container, rate.OnLater);
    }
}
