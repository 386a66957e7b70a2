/*
 * Builds level 4, the wash page, and its popup prefabs from code. Build lays out a world-space
 * view with the story armatures, the girl and her target colliders (mouth, drink, hair, face and
 * four pimples). It then adds a UI with five tools in the first bar, a bar of hair-style toggles,
 * and a hidden makeup panel whose buttons call the view's change methods. Prefabs builds the
 * tooth, pimple, juice and hair popups, each wired to its controller's handlers. In both, the
 * order in which children are created fixes the child indices that the controllers read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host;

static class WashPageScene
{
    // The page sits on the canvas (scaled to world units), so popups open under Canvas. The girl
    // and her targets are world objects under GameView.
    public static void Build()
    {
        WashPageManager page = LevelPage<WashPageManager>();
        Transform canvas = page.transform;

        WashGameViewController view = page.gameViewController = Add<WashGameViewController>(Obj("GameView"));
        Transform box = Obj("Container", view.transform).transform;
        Level4Story story = view.story = Add<Level4Story>(Obj("StoryView", box));
        story.mainArmatureGetUp = Arm("lv4getup", story.transform, new[] { "getup0", "getup1" });
        story.mainArmatureStandby = Arm("lv4standby", story.transform, new[] { "standby" }, 1f, "Mhair0", "Mhiar0_1");
        story.mainArmatureStandby.gameObject.SetActive(false);
        story.dialogueCsv = Text("Dialogue/Level4Story");
        story.headIcons = new[] { Resources.Load<Sprite>("Level4/head_mia"), Resources.Load<Sprite>("Level4/head_mom") };
        view.mainArmature = Arm("Girl", box, new[] { "idle", "ouch", "happy" }, 1f,
            "Mhair5", "Mhair0", "Mhiar0_1", "lipstickcolor_11", "Mbrow0", "eyelash1", "eye shadow2");
        // Mouth and Drink are made with identical Box arguments.
        Collider2D mouth = Box("Mouth", box, 0, -1, 1);
        Collider2D drink = Box("Drink", box, 0, -1, 1);
        Arm("DrinkArm", drink.transform, new[] { "idle", "drink" }, 1f, "cup_2").gameObject.SetActive(false);
        Collider2D hair = Box("Hair", box, 0, 3, 1);
        Collider2D face = Box("Face", box, 0, 0.5f, 1);
        // The popped pimple's first child (its spot) is hidden.
        Transform pimples = Obj("Pimples", box).transform;
        // Four pimples. The target's third argument is 2.5 - i, which gives 1.5, 0.5, -0.5 and
        // -1.5. Spot is made before Target, so it is the first child.
        Collider2D[] spots = Enumerable.Range(1, 4).Select(i =>
        {
            Transform p = Obj("Pimple" + i, pimples).transform;
            Obj("Spot", p);
            return (Collider2D)Box("Target", p, 2, 2.5f - i, 0.6f);
        }).ToArray();
        view.oldMouse = Obj("OldMouse", box).transform;
        view.mousePos = Obj("MousePos", box).transform;
        // MousePos starts at the mouth's world position.
        view.mousePos.position = mouth.transform.position;

        WashUIController ui = page.uiController = Add<WashUIController>(UI("UI", canvas));
        ui.transform.localPosition = new Vector3(-960, 0, 0);
        ui.firstBar = FirstBar(ui.transform);
        SelfBtn("Progress", ui.transform, ui.ShowProgressPopup);
        // Tools run top to bottom from y 300 to -300 in steps of 150. The handlers are not paired
        // in numeric order: Juice uses OnTool5Hover, and Makeup uses OnTool4Hover, which takes no
        // tool, hence the lambda.
        view.tools = new[]
        {
            Tool("Brush", ui.firstBar, 0, 300, view.OnTool1Hover, mouth),
            Tool("Cream", ui.firstBar, 0, 150, view.OnTool2Hover, hair),
            Tool("Pimple", ui.firstBar, 0, 0, view.OnTool3Hover, spots),
            Tool("Juice", ui.firstBar, 0, -150, view.OnTool5Hover, drink),
            Tool("Makeup", ui.firstBar, 0, -300, t => view.OnTool4Hover(), face),
        }.Select(t => Add<UIToolCompleteCheck>(t.gameObject)).ToArray();
        // Only the brush starts touchable. The cream tool is also handed to the view as creamTool,
        // and the juice tool at index 3 is a click tool that opens the juice popup.
        view.tools[0].touchEnable = true;
        view.creamTool = view.tools[1];
        view.tools[3].clickTool = true;
        On(view.tools[3].onClick, view.ShowMakeJuicePopup);
        Arm("Cup", view.tools[3].transform, new[] { "idle" }, 1f, "cup_2");
        view.tools[4].GetComponent<CollisionTriggerTool>().hoverOnce = true;
        // The view is hidden only after all its tools are wired.
        view.gameObject.SetActive(false);

        ui.secondBar = SecondBar(ui.transform);
        Btn("Close", ui.secondBar, ui.HideSecondBar);
        RectTransform styles = Rect("HairStyles", ui.transform, 0, 0);
        ToggleGroup group = Add<ToggleGroup>(styles.gameObject);
        UnityAction[] hairs = { view.One, view.Two, view.Three, view.Four };
        string[] names = { "One", "Two", "Three", "Four" };
        // style is copied on each pass, so each toggle calls its own hair method. It runs only
        // when the toggle turns on, not when the group turns it off.
        for (int i = 0; i < 4; i++)
        {
            Toggle toggle = Add<Toggle>(UI(names[i], styles));
            toggle.group = group;
            UnityAction style = hairs[i];
            On(toggle.onValueChanged, on => { if (on) style(); });
        }
        ui.SecondIcons = new[] { styles };
        SelfBtn("HairPopupBtn", ui.transform, ui.ShowHairPopup);

        // ShowMouseRedBar shows the first bar of the second child (Icons).
        ui.mouseRed = Rect("MouseRed", ui.transform, 0, -200);
        ui.secondContent = UI("Content", ui.mouseRed).GetComponent<RectTransform>();
        ui.mouseRedIconParent = UI("Icons", ui.mouseRed).transform;
        Transform tabs = UI("Tabs", ui.mouseRed).transform;
        var looks = new (string name, UnityAction<GameObject> change)[]
        {
            ("Lipstick", view.ChangeLipstickIcons), ("Brow", view.ChangeEyebrowIcons),
            ("Liner", view.ChangeEyelinerIcons), ("Shadow", view.ChangeEyeshadowicons),
        };
        // For each look there is a bar named with an s (Lipsticks, Brows and so on) under Icons,
        // holding three buttons numbered 1 to 3, plus a tab that shows that bar.
        foreach (var look in looks)
        {
            RectTransform bar = Rect(look.name + "s", ui.mouseRedIconParent, 0, 0);
            for (int i = 1; i <= 3; i++)
            {
                SelfBtn(look.name + i, bar, look.change);
            }
            Btn(look.name, tabs, () => ui.ShowMouseBar(bar));
        }
        Btn("ClearAll", ui.mouseRed, view.ClearAll);
        Btn("OK", ui.mouseRed, view.OkMouse);
        // The panel is fully built, then hidden.
        ui.mouseRed.gameObject.SetActive(false);

        ui.handTip = HandTip(ui.transform);
        TopButtons(ui);

        story.bottomText = Bottom(canvas);
        Btn("SkipBtn", canvas, story.SkipAll);
    }

    // A button in a popup that passes its own Image to call (its raycast is switched on when it may be clicked).
    static Image ImageBtn(string name, Transform parent, UnityAction<Image> call)
    {
        Button b = Btn(name, parent, null, typeof(Image));
        Image image = b.GetComponent<Image>();
        // Clicks are ignored until something turns raycastTarget on.
        image.raycastTarget = false;
        b.onClick.AddPersistentListener(call, image);
        return image;
    }

    public static void Prefabs()
    {
        Prefab("DropDirty", typeof(RectTransform), typeof(Image));

        // Each target's parent holds the dirt: its first Image gives the drop's sprite.
        BrushTeethPopupController teeth = Popup<BrushTeethPopupController>("BrushTeethPopup");
        Transform c = teeth.container;
        teeth.blingbling = Child<ParticleSystem>("Bling", c);
        teeth.doneParticle = Child<ParticleSystem>("Done", c);
        Transform stain = Child<Bone2D.Slot>("Stain", c).transform;
        UI("StainImg", stain, typeof(Image));
        // The stain is a Bone2D.Slot. Its image and the hook's target are its children, while the
        // hole holds its image, a glue image at zero scale and the gun's target.
        Collider2D hook = Box("HookTarget", stain, 0, 100, 100);
        Transform hole = UI("Hole", c).transform;
        UI("HoleImg", hole, typeof(Image));
        UI("Glue", hole, typeof(Image)).transform.localScale = Vector3.zero;
        Collider2D gun = Box("GunTarget", hole, 150, 100, 100);
        // The hook and the gun are placed at the same spot, (468, -200).
        teeth.hookTool = (RectTransform)Tool("Hook", c, 468, -200, teeth.OnHookHoverTarget, hook).transform;
        Arm("Arm", teeth.hookTool, new[] { "idle", "pull" }, 0.5f);
        teeth.gunTool = (RectTransform)Tool("Gun", c, 468, -200, teeth.OnGunHoverTarget, gun).transform;
        Arm("Arm", teeth.gunTool, new[] { "idle", "squeeze" });

        PopPimplePopupController pimple = Popup<PopPimplePopupController>("PopPimplePopup");
        pimple.doneParticle = Child<ParticleSystem>("Done", pimple.container);
        pimple.glove = Arm("Glove", pimple.container, new[] { "idle" });
        pimple.pimple = Arm("PimpleArm", pimple.container, new[] { "pop" });
        // The pimple image accepts clicks from the start, unlike the juicer's three click images.
        ImageBtn("Pimple", pimple.container, pimple.OnPopPimp).raycastTarget = true;

        MakeJuicePopupController juice = Popup<MakeJuicePopupController>("MakeJuicePopup");
        c = juice.container;
        juice.handTip = Rect("HandTip", c, 0, 0);
        juice.handClickTip = Rect("HandClickTip", c, 0, 0);
        juice.doneParticle = Child<ParticleSystem>("Done", c);
        // Six animations, juice0 to juice5. The juicer2_1, juicer1 and Milk_2 slots are then found
        // by name under the armature's slots child, so those names must stay in this list.
        juice.mainArmature = Arm("Juicer", c, Enumerable.Range(0, 6).Select(i => "juice" + i).ToArray(), 1f,
            "juicer2_1", "juicer1", "Milk_2", "juicer2_2", "juicer3", "cup_2");
        Transform slots = juice.mainArmature.transform.Find("slots");
        Image fruit = UI("fruit", slots.Find("juicer2_1"), typeof(Image)).GetComponent<Image>();
        // The fruit image starts fully transparent. Its collider is the one target for every fruit
        // and for the ice.
        fruit.color = new Color(1, 1, 1, 0);
        Collider2D juicer = Box("Target", fruit.transform, 200, 0, 200);
        ImageBtn("JuicerCupClick", slots.Find("juicer2_1"), juice.OnJuicerCupClick);
        ImageBtn("JuicerBtnClick", slots.Find("juicer1"), juice.OnJuicerBtnClick);
        ImageBtn("MilkClick", slots.Find("Milk_2"), juice.OnMilkClick);
        // A fruit's second child is the juice it pours.
        juice.fruitContainer = Rect("Fruits", c, -500, -300);
        // One fruit tool per FruitJuiceColor name, placed 150 pixels apart from x 0. The cast
        // gives value i, which matches the name only while the enum's values run 0, 1, 2 and so on
        // in order.
        string[] colors = System.Enum.GetNames(typeof(ColorFruit.FruitJuiceColor));
        for (int i = 0; i < colors.Length; i++)
        {
            CollisionTriggerTool f = Tool(colors[i], juice.fruitContainer, 150 * i, 0, juice.OnFruitHover, juicer);
            Add<ColorFruit>(f.gameObject).juiceColor = (ColorFruit.FruitJuiceColor)i;
            UI("Shadow", f.transform);
            Child<ParticleSystem>("Pour", f.transform).gameObject.SetActive(false);
        }
        // The ice tool starts hidden at x -1068, targeting the same juicer collider.
        juice.toolIce = (RectTransform)Tool("Ice", c, -1068, 0, juice.OnToolIceHover, juicer).transform;
        juice.toolIce.gameObject.SetActive(false);

        HairPopupController hairPopup = Popup<HairPopupController>("HairPopup");
        foreach (UnityAction style in new UnityAction[] { hairPopup.One, hairPopup.Two, hairPopup.Three, hairPopup.Four, hairPopup.OnFinish })
        {
            // Each button is named after its method: One, Two, Three, Four and OnFinish.
            Btn(style.Method.Name, hairPopup.container, style);
        }
    }
}
