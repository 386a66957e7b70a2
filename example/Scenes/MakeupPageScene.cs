/*
 * Build puts together level 2's page. Mia's animator has slots holding three body scales, two face
 * spots and the ointment. Cream, fish-to-man and feet boxes sit beside her. The page also has the
 * level story and a left bar whose tools BarTool binds to the view's touch handlers. The magic
 * bottle appears twice at the same bar position: a clickable icon that opens its popup, and a
 * hidden drag tool with a pour particle. Prefabs adds the pour prefab, the bottle-mixing popup
 * with three bottles and a spoon, and the bike paint popup with four icon bars.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host;

// Level 2. The canvas is scaled 0.01, so UI positions are pixels and the game view is in world units.
static class MakeupPageScene
{
    /// <summary>
    /// Sets the anchored position and returns the same button, so creation and placement fit in one
    /// expression.
    /// </summary>
    static Button Place(Button b, float x, float y)
    {
        ((RectTransform)b.transform).anchoredPosition = new Vector2(x, y);
        return b;
    }

    public static void Build()
    {
        MakeupPageManager page = LevelPage<MakeupPageManager>();
        Transform canvas = page.transform;

        GameObject viewObject = Obj("GameView");
        viewObject.SetActive(false);
        MakeupGameViewController view = Add<MakeupGameViewController>(viewObject);
        page.gameViewController = view;
        view.container = Obj("Container", viewObject.transform).transform;
        view.blingbling = Child<ParticleSystem>("Blingbling", viewObject.transform);
        // Slots come in this order. The first five (Sscale1 to 3, Fscale1 and 2) are taken by
        // index in the places loop; Ointment is found by name.
        view.miaAnimator = Arm("Mia", view.container, new[] { "0idle", "1happy", "2default", "3magic" }, 1f,
            "Sscale1", "Sscale2", "Sscale3", "Fscale1", "Fscale2", "MshoesL", "MshoesR", "Ointment").animator;
        Transform slots = view.miaAnimator.transform.Find("slots");
        // Body scales sit where ZoomInBodyScales keeps them still, face spots where ZoomInHead does.
        float[][] places = { new[] { 0.3f, -5.3f }, new[] { 0.9f, -5.3f }, new[] { 0.6f, -4.7f }, new[] { -0.925f, 3.25f }, new[] { -0.325f, 3.25f } };
        // Entry i is placed under slot i. The first three are named Scale and the last two Spot,
        // all 0.5 units. For example, i = 3 puts a Spot at (-0.925, 3.25) under Fscale1.
        Collider2D[] spots = places.Select((p, i) => (Collider2D)Box(i < 3 ? "Scale" : "Spot", slots.GetChild(i), p[0], p[1], 0.5f)).ToArray();
        view.ointmentParent = slots.Find("Ointment");
        Transform body = Obj("Body", view.container).transform;
        // The cream box sits 1.5 units right of Body and carries a SpriteRenderer. The Arrow
        // beside it is created active.
        BoxCollider2D cream = Box("Cream", body, 1.5f, 0, 1, typeof(SpriteRenderer));
        Obj("Arrow", body);
        BoxCollider2D fishToMan = Box("FishToManBox", view.container, 0, -1.5f, 1);
        view.fishToManBox = fishToMan.transform;
        BoxCollider2D feet = Box("Feet", view.container, -1.5f, -3, 1);

        Level2Story story = Child<Level2Story>("Story", viewObject.transform);
        view.story = story;
        story.dialogueCsv = Text("Dialogue/Level2Story");
        story.headIcons = new[] { Resources.Load<Sprite>("Head/boy"), Resources.Load<Sprite>("Head/mia") };
        story.armatureStory = Arm("StoryArmature", story.transform, Enumerable.Range(0, 9).Select(i => "story" + i).ToArray(), 2f);
        story.armatureStory2 = Arm("StoryArmature2", story.transform, new[] { "end0", "end1" }, 2f);
        story.armatureStory2.gameObject.SetActive(false);
        story.bottomText = Bottom(canvas);
        Btn("SkipBtn", canvas, story.SkipAll);

        // The UI sits at the left edge, where its bars are anchored.
        MakeupUIController ui = Add<MakeupUIController>(UI("UI", canvas));
        page.uiController = ui;
        ui.transform.localPosition = new Vector3(-900, 0, 0);
        TopButtons(ui);
        ui.handTip = HandTip(ui.transform);
        ui.secondBar = SecondBar(ui.transform);
        // Unlike the other levels, this close button stays visible, and Toggles gets null for its
        // close.
        Btn("Close", ui.secondBar, ui.HideSecondBar);
        view.ointmentIcons = Toggles("OintmentIcons", ui.transform, view.ChangeOintment, null, "Ointment1", "Ointment2", "Ointment3");
        ui.SecondIcons = new[] { view.ointmentIcons };

        ui.firstBar = FirstBar(ui.transform);
        // Makes a first-bar tool with a UIToolCompleteCheck, which view.tools fetches later. Its
        // touch begin and end also go to the view's shared handlers.
        CollisionTriggerTool BarTool(string name, float y, UnityAction<CollisionTriggerTool> hover, params Collider2D[] targets)
        {
            CollisionTriggerTool tool = Tool(name, ui.firstBar, 0, y, hover, targets);
            Add<UIToolCompleteCheck>(tool.gameObject);
            On(tool.onTouchBegin, view.OnToolTouchBegin);
            On(tool.onTouchEnd, view.OnToolTouchEnd);
            return tool;
        }
        // Bar slots run from y 400 for the ointment down through 250, 100, -50 and -200 to the
        // bike button at -350.
        CollisionTriggerTool ointment = BarTool("OintmentTool", 400, view.OnHover1, cream);
        Arm("Tube", ointment.transform, new[] { "0idle", "1ready", "2squeeze", "3done" });
        // ShowMagicBottleToolDrag destroys the bottle's BaseTool.
        RectTransform bottle = Rect("MagicBottle", ui.firstBar, 0, 250, typeof(Image), typeof(BaseTool), typeof(UIToolCompleteCheck));
        UITouchScale touch = Add<UITouchScale>(bottle.gameObject);
        // The touch scaler starts disabled. When it fires, it passes the bottle's own transform to
        // ShowMagicBottlePopup.
        touch.enabled = false;
        touch.onTouchDown.AddPersistentListener<Transform>(ui.ShowMagicBottlePopup, bottle);
        view.toolMagicBottleClick = bottle;
        // The tweezer gets the three body scales. The gun gets the two face spots.
        CollisionTriggerTool tweezer = BarTool("TweezerTool", 100, view.OnHoverScales, spots.Take(3).ToArray());
        Arm("Tweezer", tweezer.transform, new[] { "0idle", "1pinch" });
        CollisionTriggerTool gun = BarTool("GunTool", -50, view.OnHoverFaceScale, spots.Skip(3).ToArray());
        Arm("Gun", gun.transform, new[] { "0idle", "1shoot" });
        // These run after BarTool's OnToolTouchBegin and OnToolTouchEnd, which were added first.
        On(gun.onTouchBegin, t => view.GunStart());
        On(gun.onTouchEnd, t => view.GunEnd());
        CollisionTriggerTool shoes = BarTool("ShoesTool", -200, view.OnClothHoverBody, feet);
        // SelfBtn takes no position, so Place puts the bike button at y -350.
        Place(SelfBtn("Bike", ui.firstBar, ui.ShowBikePaintPopup), 0, -350);
        // The drag bottle is made with Tool, not BarTool. It has no completion check and no view
        // touch hooks, and it overlaps the icon at y 250.
        CollisionTriggerTool drag = Tool("MagicBottleDrag", ui.firstBar, 0, 250, view.OnHoverBody, fishToMan);
        Arm("Bottle", drag.transform, new[] { "0idle", "1pour" });
        GameObject pour = Obj("Pour", drag.transform, typeof(ParticleSystem));
        pour.SetActive(false);
        Add<MagicBottleTool>(drag.gameObject).pourParticle = pour.transform;
        drag.gameObject.SetActive(false);
        view.toolMagicBottleDrag = drag.transform;
        view.tools = new[] { ointment.transform, bottle, tweezer.transform, gun.transform, shoes.transform }
            .Select(t => t.GetComponent<UIToolCompleteCheck>()).ToArray();
        // Only the ointment tube starts touchable.
        view.tools[0].touchEnable = true;

        view.plate = Plate(canvas, 3);
        // The tweezer image is created with its Image disabled rather than its object deactivated.
        view.imageTweezer = Rect("ImageTweezer", canvas, 0, -300, typeof(Image));
        view.imageTweezer.GetComponent<Image>().enabled = false;
    }

    public static void Prefabs()
    {
        Prefab("BottlePour", typeof(ParticleSystem));
        MagicBottlePopup();
        BikePaintPopup();
    }

    static void MagicBottlePopup()
    {
        MagicBottlePopupController popup = Popup<MagicBottlePopupController>("MagicBottlePopup");
        Transform c = popup.container;
        // One set of three frames, shared by all three target bottles.
        Sprite[] frames = Enumerable.Range(1, 3).Select(i => Resources.Load<Sprite>("MagicBottle/bottle" + i)).ToArray();
        popup.targetBottlesParent = Rect("Targets", c, 0, 300);
        for (int i = 0; i < 3; i++)
        {
            // Targets sit at x -150, 0 and 150 inside the Targets rect, which is 300 px up.
            Rect("Target" + (i + 1), popup.targetBottlesParent, i * 150 - 150, 0, typeof(Image), typeof(DisplaySpriteFrames))
                .GetComponent<DisplaySpriteFrames>().frames = frames;
        }
        popup.bowlArmature = Arm("Bowl", c, new[] { "pour1", "pour2", "pour3", "stir" }, 1.5f);
        // A 250-unit box on the bowl armature. Every bottle and the spoon target it.
        BoxCollider2D bowl = Box("BowlCenter", popup.bowlArmature.transform, 0, 0, 250);
        popup.bowlCenter = bowl.transform;
        popup.pourPosition = Rect("PourPosition", c, 150, 150);
        popup.handTip = Rect("HandTip", c, 0, 0);
        popup.waterMat = new Material(Shader.Find("Water"));
        // Three colours, one for each of the three bottles.
        popup.waterColors = new[] { Color.red, Color.green, Color.blue };
        popup.stirMagicEffect = UI("StirEffect", c);
        popup.stirMagicEffect.SetActive(false);
        popup.spoonPourParticle = Child<ParticleSystem>("SpoonPour", c);
        popup.toolBottlesParent = Rect("Bottles", c, 0, -300);
        for (int i = 0; i < 3; i++)
        {
            // The tool bottles sit at x -200, 0 and 200 inside Bottles, which is 300 px down.
            CollisionTriggerTool tool = Tool("Bottle" + (i + 1), popup.toolBottlesParent, i * 200 - 200, 0, popup.OnBottleHover, bowl);
            GameObject inner = Obj("MagicBottle" + (i + 1), tool.transform);
            Anim(inner, "1default", 1);
            // 2open is given 3pour as its last argument, and 3pour is given 4kongpingzi. 1default
            // and 4kongpingzi are given none.
            Anim(inner, "2open", 0.5f, "3pour");
            Anim(inner, "3pour", 2.5f, "4kongpingzi");
            Anim(inner, "4kongpingzi", 1);
            MagicBottle magic = Add<MagicBottle>(inner);
            magic.displayIndex = i;
            // Four slots, each a DisplayGameObjects: Body, Water, Cap and Mouth.
            magic.slots = new[] { "Body", "Water", "Cap", "Mouth" }.Select(s => Obj(s, inner.transform, typeof(DisplayGameObjects)).transform).ToArray();
        }
        // The spoon starts hidden at (968, -150).
        popup.toolSpoon = (RectTransform)Tool("Spoon", c, 968, -150, popup.OnSpoonHover, bowl).transform;
        popup.toolSpoon.gameObject.SetActive(false);
    }

    static void BikePaintPopup()
    {
        BikePaintPopupController popup = Popup<BikePaintPopupController>("BikePaintPopup");
        Transform c = popup.container;
        // The bike is drawn in world units (scale 100 under the 0.01 canvas); the UI-layer area takes strokes and stickers.
        Transform bike = Obj("Bike", c).transform;
        bike.localScale = Vector3.one * 100;
        BoxCollider2D area = Box("PaintArea", bike, 0, 0, 1);
        // At scale 100 the 6 by 4 area covers 600 by 400 canvas pixels. Putting it on the UI layer
        // separates it from the default-layer colliders.
        area.size = new Vector2(6, 4);
        area.gameObject.layer = LayerMask.NameToLayer("UI");
        popup.pattern = Child<SpriteRenderer>("Pattern", bike);
        popup.bandagePaint = Add<RenderTexturePainter>(Obj("Painter", bike, typeof(SpriteRenderer)));
        popup.stickerContainer = Obj("Stickers", bike).transform;
        // The HSV material is what ChangeBgColor has to work with.
        popup.colorMat = new Material(Shader.Find("HSV"));
        popup.handTip = Rect("HandTip", c, 0, -250);
        popup.secondContent = Rect("SecondContent", c, 0, -450);
        // Each icon passes itself to the popup's handler, as the scene's object parameter.
        RectTransform Bar(string name, UnityAction<GameObject> call, params string[] icons)
        {
            // A bar's width grows by 120 per icon, so three icons give 360 by 100.
            RectTransform bar = Rect(name, c, 2000, 2000);
            bar.sizeDelta = new Vector2(icons.Length * 120, 100);
            foreach (string icon in icons)
            {
                SelfBtn(icon, bar, call);
            }
            return bar;
        }
        popup.pencilIcons = Bar("PencilIcons", popup.ChangePenColor, "Pen_1", "Pen_6", "Pen_-1");
        popup.patternIcons = Bar("PatternIcons", popup.ChangePattern, "Pattern_1", "Pattern_2");
        popup.colorIcons = Bar("ColorIcons", popup.ChangeBgColor, "Color_1", "Color_2", "Color_3");
        popup.stickerIcons = Bar("StickerIcons", popup.AddSticker, "Sticker_1", "Sticker_2");
        foreach (Transform icon in popup.stickerIcons)
        {
            // Only SelfBtn children exist here, so sibling index 0 (Sticker_1) loads sticker1 and
            // index 1 loads sticker2.
            Add<Image>(UI("Icon", icon)).sprite = Resources.Load<Sprite>("Stickers/sticker" + (icon.GetSiblingIndex() + 1));
        }
        RectTransform[] bars = { popup.pencilIcons, popup.patternIcons, popup.colorIcons, popup.stickerIcons };
        string[] tabs = { "Pencil", "Pattern", "Color", "Sticker" };
        for (int i = 0; i < 4; i++)
        {
            // Tabs stack at x 700 from y 300 down to -150. Each is built with no click and then
            // given a persistent listener that passes its own bar to ShowSecondBar.
            Place(Btn(tabs[i], c, null), 700, 300 - i * 150).onClick.AddPersistentListener<RectTransform>(popup.ShowSecondBar, bars[i]);
        }
        // ClearAll sits under the tabs at y -300, and Close sits above them at y 450.
        Place(Btn("ClearAll", c, popup.ClearAll), 700, -300);
        Place(Btn("Close", c, popup.Close), 700, 450);
    }
}
