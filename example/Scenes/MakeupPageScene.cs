using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host;

// Level 2. The canvas is scaled 0.01, so UI positions are pixels and the game view is in world units.
static class MakeupPageScene
{
    static RectTransform Rect(string name, Transform parent, float x, float y, params Type[] components)
    {
        RectTransform r = UI(name, parent, components).GetComponent<RectTransform>();
        r.anchoredPosition = new Vector2(x, y);
        return r;
    }

    static BoxCollider2D Box(string name, Transform parent, float x, float y, float size, params Type[] components)
    {
        BoxCollider2D box = Add<BoxCollider2D>(Obj(name, parent, components));
        box.transform.localPosition = new Vector3(x, y, 0);
        box.size = Vector2.one * size;
        return box;
    }

    static Button Place(Button b, float x, float y)
    {
        ((RectTransform)b.transform).anchoredPosition = new Vector2(x, y);
        return b;
    }

    public static void Build()
    {
        GameObject canvas = UI("Canvas", null, typeof(Canvas));
        canvas.transform.localScale = Vector3.one * 0.01f;
        MakeupPageManager page = Add<MakeupPageManager>(canvas);
        page.levelfinishParticle = Child<ParticleSystem>("LevelFinishParticle", canvas.transform);
        page.quanpingParticle = Child<ParticleSystem>("QuanpingParticle", canvas.transform);
        page.quanpingsmallParticle = Child<ParticleSystem>("QuanpingSmallParticle", canvas.transform);

        GameObject viewObject = Obj("GameView");
        viewObject.SetActive(false);
        MakeupGameViewController view = Add<MakeupGameViewController>(viewObject);
        page.gameViewController = view;
        view.container = Obj("Container", viewObject.transform).transform;
        view.blingbling = Child<ParticleSystem>("Blingbling", viewObject.transform);
        view.miaAnimator = Arm("Mia", view.container, new[] { "0idle", "1happy", "2default", "3magic" }, 1f,
            "Sscale1", "Sscale2", "Sscale3", "Fscale1", "Fscale2", "MshoesL", "MshoesR", "Ointment").animator;
        Transform slots = view.miaAnimator.transform.Find("slots");
        // Body scales sit where ZoomInBodyScales keeps them still, face spots where ZoomInHead does.
        float[][] places = { new[] { 0.3f, -5.3f }, new[] { 0.9f, -5.3f }, new[] { 0.6f, -4.7f }, new[] { -0.925f, 3.25f }, new[] { -0.325f, 3.25f } };
        Collider2D[] spots = places.Select((p, i) => (Collider2D)Box(i < 3 ? "Scale" : "Spot", slots.GetChild(i), p[0], p[1], 0.5f, typeof(SpriteRenderer))).ToArray();
        foreach (string shoe in new[] { "MshoesL", "MshoesR" })
        {
            Obj("Shoe", slots.Find(shoe));
            slots.Find(shoe).GetComponent<Bone2D.Slot>().displayIndex = -1;
        }
        view.ointmentParent = slots.Find("Ointment");
        for (int i = 0; i < 3; i++)
        {
            Obj("Ointment" + (i + 1), view.ointmentParent);
        }
        view.ointmentParent.GetComponent<Bone2D.Slot>().displayIndex = -1;
        Transform body = Obj("Body", view.container).transform;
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
        BottomText bottom = Add<BottomText>(UI("BottomText", canvas.transform));
        story.bottomText = bottom;
        bottom.panel = UI("Panel", bottom.transform);
        bottom.headIcon = Add<Image>(UI("Head", bottom.panel.transform));
        bottom.headIcon.transform.localPosition = new Vector3(-700, -450, 0);
        bottom.text = Add<Text>(UI("Text", bottom.panel.transform));
        Btn("Next", bottom.panel.transform, bottom.OnClickNext);
        Btn("SkipBtn", canvas.transform, story.SkipAll);

        // The UI sits at the left edge, where its bars are anchored.
        MakeupUIController ui = Add<MakeupUIController>(UI("UI", canvas.transform));
        page.uiController = ui;
        ui.transform.localPosition = new Vector3(-900, 0, 0);
        ui.btnHome = Rect("Home", ui.transform, 1000, 600);
        ui.btnStore = Rect("Store", ui.transform, 1150, 600);
        ui.btnMoregame = Rect("More", ui.transform, 1300, 600);
        ui.handTip = Rect("HandTip", ui.transform, 0, 0, typeof(Image));
        ui.handTip.gameObject.SetActive(false);
        ui.secondBar = Rect("SecondBar", ui.transform, -120, 0);
        Rect("Content", Rect("Viewport", Rect("ScrollBar", ui.secondBar, 0, 0), 0, 0), 0, 0);
        Btn("Close", ui.secondBar, ui.HideSecondBar);
        view.ointmentIcons = Rect("OintmentIcons", ui.transform, 0, 0, typeof(ToggleGroup));
        view.ointmentIcons.sizeDelta = new Vector2(150, 450);
        ui.SecondIcons = new[] { view.ointmentIcons };
        for (int i = 0; i < 3; i++)
        {
            Toggle toggle = Add<Toggle>(UI("Ointment" + (i + 1), view.ointmentIcons));
            toggle.group = view.ointmentIcons.GetComponent<ToggleGroup>();
            On(toggle.onValueChanged, on => view.ChangeOintment(toggle.gameObject));
        }

        ui.firstBar = Rect("FirstBar", ui.transform, -90, 0);
        UI("Bg", ui.firstBar);
        CollisionTriggerTool Tool(string name, float y, params Collider2D[] targets)
        {
            RectTransform r = Rect(name, ui.firstBar, 0, y, typeof(Image), typeof(BaseTool), typeof(UIToolCompleteCheck), typeof(UGUIDrag));
            CollisionTriggerTool tool = Add<CollisionTriggerTool>(r.gameObject);
            tool.targets.AddRange(targets);
            On(tool.onTouchBegin, view.OnToolTouchBegin);
            On(tool.onTouchEnd, view.OnToolTouchEnd);
            return tool;
        }
        CollisionTriggerTool ointment = Tool("OintmentTool", 400, cream);
        Arm("Tube", ointment.transform, new[] { "0idle", "1ready", "2squeeze", "3done" });
        On(ointment.onHover, view.OnHover1);
        RectTransform bottle = Rect("MagicBottle", ui.firstBar, 0, 250, typeof(Image), typeof(BaseTool), typeof(UIToolCompleteCheck));
        UITouchScale touch = Add<UITouchScale>(bottle.gameObject);
        touch.enabled = false;
        touch.onTouchDown.AddPersistentListener<Transform>(ui.ShowMagicBottlePopup, bottle);
        view.toolMagicBottleClick = bottle;
        view.toolTweezer = Tool("TweezerTool", 100, spots.Take(3).ToArray());
        Arm("Tweezer", view.toolTweezer.transform, new[] { "0idle", "1pinch" });
        On(view.toolTweezer.onHover, view.OnHoverScales);
        CollisionTriggerTool gun = Tool("GunTool", -50, spots.Skip(3).ToArray());
        Arm("Gun", gun.transform, new[] { "0idle", "1shoot" });
        On(gun.onHover, view.OnHoverFaceScale);
        On(gun.onTouchBegin, t => view.GunStart());
        On(gun.onTouchEnd, t => view.GunEnd());
        CollisionTriggerTool shoes = Tool("ShoesTool", -200, feet);
        On(shoes.onHover, view.OnClothHoverBody);
        Button bike = Place(Btn("Bike", ui.firstBar, null), 0, -350);
        bike.onClick.AddPersistentListener<Transform>(ui.ShowBikePaintPopup, bike.transform);
        RectTransform drag = Rect("MagicBottleDrag", ui.firstBar, 0, 250, typeof(Image), typeof(UGUIDrag));
        Arm("Bottle", drag, new[] { "0idle", "1pour" });
        GameObject pour = Obj("Pour", drag, typeof(ParticleSystem));
        pour.SetActive(false);
        Add<MagicBottleTool>(drag.gameObject).pourParticle = pour.transform;
        CollisionTriggerTool dragTool = Add<CollisionTriggerTool>(drag.gameObject);
        dragTool.targets.Add(fishToMan);
        On(dragTool.onHover, view.OnHoverBody);
        drag.gameObject.SetActive(false);
        view.toolMagicBottleDrag = drag;
        view.tools = new[] { ointment.transform, bottle, view.toolTweezer.transform, gun.transform, shoes.transform }
            .Select(t => t.GetComponent<UIToolCompleteCheck>()).ToArray();
        view.tools[0].touchEnable = true;

        view.plate = Add<TweezerPlate>(UI("Plate", canvas.transform));
        ((RectTransform)view.plate.transform).anchoredPosition = new Vector2(0, -700);
        view.plate.showPosition = new Vector2(0, -420);
        view.plate.pieces = UI("Pieces", view.plate.transform).transform;
        for (int i = 0; i < 3; i++)
        {
            Rect("Piece" + (i + 1), view.plate.pieces, i * 40 - 40, 0).gameObject.SetActive(false);
        }
        view.plate.gameObject.SetActive(false);
        view.imageTweezer = Rect("ImageTweezer", canvas.transform, 0, -300, typeof(Image));
        view.imageTweezer.GetComponent<Image>().enabled = false;
    }

    public static void Prefabs()
    {
        Prefab("BottlePour", typeof(ParticleSystem));
        Prefab("StarAnimImage");
        PresentPopupController present = Popup<PresentPopupController>("PresentPopup");
        present.presents = Add<DisplayGameObjects>(UI("Presents", present.container));
        for (int i = 0; i < 5; i++)
        {
            UI("Present" + (i + 1), present.presents.transform);
        }
        Btn("Close", present.container, present.Close);
        MagicBottlePopup();
        BikePaintPopup();
    }

    static void MagicBottlePopup()
    {
        MagicBottlePopupController popup = Popup<MagicBottlePopupController>("MagicBottlePopup");
        Transform c = popup.container;
        Sprite[] frames = Enumerable.Range(1, 3).Select(i => Resources.Load<Sprite>("MagicBottle/bottle" + i)).ToArray();
        popup.targetBottlesParent = Rect("Targets", c, 0, 300);
        for (int i = 0; i < 3; i++)
        {
            Rect("Target" + (i + 1), popup.targetBottlesParent, i * 150 - 150, 0, typeof(Image), typeof(DisplaySpriteFrames))
                .GetComponent<DisplaySpriteFrames>().frames = frames;
        }
        popup.bowlArmature = Arm("Bowl", c, new[] { "pour1", "pour2", "pour3", "stir" }, 1.5f);
        BoxCollider2D bowl = Box("BowlCenter", popup.bowlArmature.transform, 0, 0, 250);
        popup.bowlCenter = bowl.transform;
        popup.pourPosition = Rect("PourPosition", c, 150, 150);
        popup.handTip = Rect("HandTip", c, 0, 0, typeof(Image));
        popup.waterMat = new Material(Shader.Find("Water"));
        popup.waterColors = new[] { Color.red, Color.green, Color.blue };
        popup.stirMagicEffect = UI("StirEffect", c);
        popup.stirMagicEffect.SetActive(false);
        popup.spoonPourParticle = Child<ParticleSystem>("SpoonPour", c);
        popup.toolBottlesParent = Rect("Bottles", c, 0, -300);
        for (int i = 0; i < 3; i++)
        {
            RectTransform tool = Rect("Bottle" + (i + 1), popup.toolBottlesParent, i * 200 - 200, 0, typeof(Image), typeof(UGUIDrag));
            GameObject inner = Obj("MagicBottle" + (i + 1), tool);
            Anim(inner, "1default", 1);
            Anim(inner, "2open", 0.5f, "3pour");
            Anim(inner, "3pour", 2.5f, "4kongpingzi");
            Anim(inner, "4kongpingzi", 1);
            MagicBottle magic = Add<MagicBottle>(inner);
            magic.displayIndex = i;
            magic.slots = new[] { "Body", "Water", "Cap", "Mouth" }.Select(s => Obj(s, inner.transform, typeof(DisplayGameObjects)).transform).ToArray();
            AddTrigger(tool, bowl, popup.OnBottleHover);
        }
        popup.toolSpoon = Rect("Spoon", c, 968, -150, typeof(Image), typeof(UGUIDrag));
        AddTrigger(popup.toolSpoon, bowl, popup.OnSpoonHover);
        popup.toolSpoon.gameObject.SetActive(false);
    }

    static void AddTrigger(Component tool, Collider2D target, UnityAction<CollisionTriggerTool> hover)
    {
        CollisionTriggerTool trigger = Add<CollisionTriggerTool>(tool.gameObject);
        trigger.targets.Add(target);
        On(trigger.onHover, hover);
    }

    static void BikePaintPopup()
    {
        BikePaintPopupController popup = Popup<BikePaintPopupController>("BikePaintPopup");
        Transform c = popup.container;
        // The bike is drawn in world units (scale 100 under the 0.01 canvas); the UI-layer area takes strokes and stickers.
        Transform bike = Obj("Bike", c).transform;
        bike.localScale = Vector3.one * 100;
        BoxCollider2D area = Box("PaintArea", bike, 0, 0, 1);
        area.size = new Vector2(6, 4);
        area.gameObject.layer = LayerMask.NameToLayer("UI");
        popup.pattern = Child<SpriteRenderer>("Pattern", bike);
        popup.bandagePaint = Add<RenderTexturePainter>(Obj("Painter", bike, typeof(SpriteRenderer)));
        popup.stickerContainer = Obj("Stickers", bike).transform;
        popup.colorMat = new Material(Shader.Find("HSV"));
        popup.handTip = Rect("HandTip", c, 0, -250, typeof(Image));
        popup.secondContent = Rect("SecondContent", c, 0, -450);
        // Each icon passes itself to the popup's handler, as the scene's object parameter.
        RectTransform Bar(string name, UnityAction<GameObject> call, params string[] icons)
        {
            RectTransform bar = Rect(name, c, 2000, 2000);
            bar.sizeDelta = new Vector2(icons.Length * 120, 100);
            for (int i = 0; i < icons.Length; i++)
            {
                Button icon = Place(Btn(icons[i], bar, null), i * 120, 0);
                icon.onClick.AddPersistentListener(call, icon.gameObject);
            }
            return bar;
        }
        popup.pencilIcons = Bar("PencilIcons", popup.ChangePenColor, "Pen_1", "Pen_6", "Pen_-1");
        popup.patternIcons = Bar("PatternIcons", popup.ChangePattern, "Pattern_1", "Pattern_2");
        popup.colorIcons = Bar("ColorIcons", popup.ChangeBgColor, "Color_1", "Color_2", "Color_3");
        popup.stickerIcons = Bar("StickerIcons", popup.AddSticker, "Sticker_1", "Sticker_2");
        foreach (Transform icon in popup.stickerIcons)
        {
            Add<Image>(UI("Icon", icon)).sprite = Resources.Load<Sprite>("Stickers/sticker" + (icon.GetSiblingIndex() + 1));
        }
        RectTransform[] bars = { popup.pencilIcons, popup.patternIcons, popup.colorIcons, popup.stickerIcons };
        string[] tabs = { "Pencil", "Pattern", "Color", "Sticker" };
        for (int i = 0; i < 4; i++)
        {
            Place(Btn(tabs[i], c, null), 700, 300 - i * 150).onClick.AddPersistentListener<RectTransform>(popup.ShowSecondBar, bars[i]);
        }
        Place(Btn("ClearAll", c, popup.ClearAll), 700, -300);
        Place(Btn("Close", c, popup.Close), 700, 450);
    }
}
