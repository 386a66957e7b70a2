using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup where the player paints the bike, picks a pattern, tints the background and places
/// stickers; only one tool bar sits in secondContent at a time.
/// </summary>
public class BikePaintPopupController : BasePopUp
{
  [Space]
  public Transform stickerContainer;
  public Transform bike;
  public RectTransform secondContent;
  public RectTransform pencilIcons;
  public RectTransform patternIcons;
  public RectTransform colorIcons;
  public RectTransform stickerIcons;
  public RenderTexturePainter bandagePaint;
  public SpriteRenderer pattern;
  public RectTransform handTip;
  public Material colorMat;
  /// <summary>
  /// Indexed by the number after the last underscore in a pen button name, minus one, so button
  /// "_1" maps to the first entry and "_15" to the last.
  /// </summary>
  private Color32[] penColors = new Color32[15]{new Color32((byte) byte.MaxValue, (byte) 117, (byte) 3, byte.MaxValue), new Color32((byte) byte.MaxValue, (byte) 179, (byte) 3, byte.MaxValue), new Color32((byte) byte.MaxValue, (byte) 237, (byte) 3, byte.MaxValue), new Color32((byte) byte.MaxValue, (byte) byte.MaxValue, (byte) byte.MaxValue, byte.MaxValue), new Color32((byte) 146, (byte) 65, (byte) 0, byte.MaxValue), new Color32((byte) 0, (byte) 196, (byte) 0, byte.MaxValue), new Color32((byte) 0, (byte) 196, (byte) 137, byte.MaxValue), new Color32((byte) 0, (byte) 196, (byte) 191, byte.MaxValue), new Color32((byte) 0, (byte) 152, (byte) 196, byte.MaxValue), new Color32((byte) 0, (byte) 96, (byte) 196, byte.MaxValue), new Color32((byte) 9, (byte) 0, (byte) 202, byte.MaxValue), new Color32((byte) 83, (byte) 0, (byte) 202, byte.MaxValue), new Color32((byte) 198, (byte) 19, (byte) 216, byte.MaxValue), new Color32((byte) 239, (byte) 2, (byte) 103, byte.MaxValue), new Color32((byte) 72, (byte) 72, (byte) 72, byte.MaxValue)};
  private Color32[] dibanColors = new Color32[15]{new Color32((byte) 242, (byte) 238, (byte) 156, byte.MaxValue), new Color32((byte) 242, (byte) 224, (byte) 166, byte.MaxValue), new Color32((byte) 242, (byte) 205, (byte) 166, byte.MaxValue), new Color32((byte) 245, (byte) 163, (byte) 138, byte.MaxValue), new Color32((byte) 250, (byte) 150, (byte) 155, byte.MaxValue), new Color32((byte) 253, (byte) 150, (byte) 212, byte.MaxValue), new Color32((byte) 216, (byte) 150, (byte) 242, byte.MaxValue), new Color32((byte) 164, (byte) 150, (byte) 242, byte.MaxValue), new Color32((byte) 136, (byte) 168, (byte) 233, byte.MaxValue), new Color32((byte) 134, (byte) 219, (byte) 251, byte.MaxValue), new Color32((byte) 143, byte.MaxValue, (byte) 251, byte.MaxValue), new Color32((byte) 143, byte.MaxValue, (byte) 202, byte.MaxValue), new Color32((byte) 147, byte.MaxValue, (byte) 134, byte.MaxValue), new Color32((byte) 148, (byte) 80, (byte) 55, byte.MaxValue), new Color32((byte) 238, (byte) 238, (byte) 238, byte.MaxValue)};
  /// <summary>
  /// Indexed by the background button's position among its siblings, so the buttons must be ordered
  /// to match these fifteen entries.
  /// </summary>
  private BikePaintPopupController.HSV[] _hsvs = new BikePaintPopupController.HSV[15]
  {
    new BikePaintPopupController.HSV(80f, 0.9f, 1f),
    new BikePaintPopupController.HSV(64f, 0.9f, 1f),
    new BikePaintPopupController.HSV(46f, 1.27f, 1.2f),
    new BikePaintPopupController.HSV(22f, 1.07f, 1.2f),
    new BikePaintPopupController.HSV(19f, 1.07f, 1.26f),
    new BikePaintPopupController.HSV(0.0f, 0.94f, 1.26f),
    new BikePaintPopupController.HSV(312f, 1.07f, 1.1f),
    new BikePaintPopupController.HSV(275f, 1.07f, 1.1f),
    new BikePaintPopupController.HSV(256f, 1.07f, 1.1f),
    new BikePaintPopupController.HSV(235f, 1.07f, 1.1f),
    new BikePaintPopupController.HSV(214f, 1.07f, 1.1f),
    new BikePaintPopupController.HSV(193f, 1.07f, 1.1f),
    new BikePaintPopupController.HSV(153f, 1.07f, 1.1f),
    new BikePaintPopupController.HSV(53f, 1.41f, 0.82f),
    new BikePaintPopupController.HSV(0.0f, 0.0f, 1.18f)
  };

  /// <summary>
  /// All tool bars start hidden so that only the bar ShowSecondBar moves into secondContent is
  /// visible.
  /// </summary>
  private void Awake()
  {
    this.pencilIcons.gameObject.SetActive(false);
    this.patternIcons.gameObject.SetActive(false);
    this.colorIcons.gameObject.SetActive(false);
    this.stickerIcons.gameObject.SetActive(false);
  }

  protected override void OnUnlockContents()
  {
    this.UnlockToolIcons(this.pencilIcons);
    this.UnlockToolIcons(this.patternIcons);
    this.UnlockToolIcons(this.colorIcons);
    this.UnlockToolIcons(this.stickerIcons);
  }

  protected override IEnumerator Start()
  {
    this.checkViewLoaded = MakeupPageManager.Instance.gameViewController;
    this.ResetBGColor();
    return base.Start();
  }

  /// <summary>
  /// These match the starting tint and are reapplied when the popup starts and when the player
  /// confirms clearing everything.
  /// </summary>
  private void ResetBGColor()
  {
    this.colorMat.SetFloat("_Hue", 105f);
    this.colorMat.SetFloat("_Saturation", 1.93f);
    this.colorMat.SetFloat("_Value", 1.12f);
  }

  protected override void OnStart()
  {
    base.OnStart();
    GamePageManager.gamePageInstance.ResetSoundRandCount();
  }

  protected override void OnShow()
  {
    base.OnShow();
    this.ShowSecondBar(this.pencilIcons);
  }

  /// <summary>
  /// Swaps the visible tool bar and slides it in from 30% of its width to the right; only the
  /// pencil bar turns sticker colliders off.
  /// </summary>
  public void ShowSecondBar(RectTransform bar)
  {
    this.ClearSecondBarContent();
    bar.gameObject.SetActive(true);
    bar.SetParent((Transform) this.secondContent);
    bar.localScale = Vector3.one;
    bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0.0f);
    // The content is resized to the bar's width so the scroll area fits whichever bar is shown.
    this.secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, this.secondContent.sizeDelta.y);
    this.secondContent.anchoredPosition = Vector2.zero;
    // Kills any running slide so quick switching between bars does not stack tweens.
    bar.DOKill();
    bar.DOAnchorPosX(0f, 1f).SetDelay<Tweener>(0.1f).SetEase<Tweener>(Ease.OutBack);
    if ((UnityEngine.Object) bar == (UnityEngine.Object) this.pencilIcons)
    {
      // Sticker colliders are turned off while drawing so taps reach the paint surface rather than
      // starting a sticker drag.
      foreach (Collider2D componentsInChild in this.stickerContainer.GetComponentsInChildren<Collider2D>(true))
        componentsInChild.enabled = false;
      if ((bool) (UnityEngine.Object) this.handTip)
      {
        this.handTip.gameObject.SetActive(true);
        // The hint moves back and forth four times and is then destroyed, so it appears only once;
        // switching to another bar destroys it at once.
        this.handTip.DOAnchorPos(this.handTip.anchoredPosition + new Vector2(50f, 50f), 0.85f).SetLoops<Tweener>(4).OnComplete<Tweener>((TweenCallback) (() => UnityEngine.Object.Destroy((UnityEngine.Object) this.handTip.gameObject)));
      }
    }
    else
    {
      foreach (Collider2D componentsInChild in this.stickerContainer.GetComponentsInChildren<Collider2D>(true))
        componentsInChild.enabled = true;
      if ((bool) (UnityEngine.Object) this.handTip)
        UnityEngine.Object.Destroy((UnityEngine.Object) this.handTip.gameObject);
    }
  }

  /// <summary>
  /// Only the first child is parked off screen and hidden, so secondContent must never hold more
  /// than one bar.
  /// </summary>
  private void ClearSecondBarContent()
  {
    if (this.secondContent.childCount <= 0)
      return;
    RectTransform child = this.secondContent.GetChild(0) as RectTransform;
    child.SetParent(this.transform);
    child.anchoredPosition = new Vector2(2000f, 2000f);
    child.gameObject.SetActive(false);
  }

  private void Update()
  {
    // Drawing happens only while the pencil bar is shown and no purchase popup is open.
    if ((UnityEngine.Object) IapPopUp.Instance != (UnityEngine.Object) null || this.secondContent.childCount <= 0 || (UnityEngine.Object) this.secondContent.GetChild(0) != (UnityEngine.Object) this.pencilIcons)
      return;
    if (Input.GetMouseButton(0))
    {
      // Strokes are drawn only over a collider on the UI layer; leaving that area ends the stroke
      // so it does not jump across the gap.
      Collider2D[] collider2DArray = Physics2D.OverlapPointAll((Vector2) Camera.main.ScreenToWorldPoint(Input.mousePosition), 1 << LayerMask.NameToLayer("UI"));
      if (collider2DArray == null || collider2DArray.Length == 0)
        this.bandagePaint.EndDraw();
      else
        this.bandagePaint.Drawing(Input.mousePosition);
    }
    else
    {
      if (!Input.GetMouseButtonUp(0))
        return;
      this.bandagePaint.EndDraw();
    }
  }

  public void ChangePenColor(GameObject go)
  {
    // A suffix of "-1" selects the multicolour line; any other suffix must parse as 1 to 15, or
    // int.Parse or the array index throws.
    string str = go.name.Substring(go.name.LastIndexOf("_") + 1);
    if (str == "-1")
    {
      this.bandagePaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
    }
    else
    {
      this.bandagePaint.paintType = RenderTexturePainter.PaintType.DrawLine;
      this.bandagePaint.penColor = (Color) this.penColors[int.Parse(str) - 1];
    }
    GamePageManager.gamePageInstance.SetSounds(new string[3]
    {
      "Vo/45",
      "Vo/46",
      "Vo/47"
    });
    GamePageManager.gamePageInstance.PlayRandomSound();
  }

  public void ChangeBgColor(GameObject go)
  {
    int indexInParent = DisplayGameObjects.GetIndexInParent(go);
    this.ChangeBgColor(indexInParent);
  }

  private void ChangeBgColor(int index)
  {
    BikePaintPopupController.HSV hsv = this._hsvs[index];
    this.colorMat.SetFloat("_Hue", hsv.h);
    this.colorMat.SetFloat("_Saturation", hsv.s);
    this.colorMat.SetFloat("_Value", hsv.v);
  }

  public void ChangePattern(GameObject go)
  {
    string str = go.name.Substring(go.name.LastIndexOf("_") + 1);
    // The suffix taken from the button name must match a pattern file name in StreamingAssets.
    string path = "Level2/pattern/figure_" + str + ".png";
    // Loads asynchronously, so the sprite is set only once the callback runs.
    this.StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, (Action<Sprite>) (spr => this.pattern.sprite = spr)));
    GamePageManager.gamePageInstance.SetSounds(new string[3]
    {
      "Vo/45",
      "Vo/46",
      "Vo/47"
    });
    GamePageManager.gamePageInstance.PlayRandomSound();
  }

  public void AddSticker(GameObject go)
  {
    // No more than 20 stickers are allowed; past that, only an error sound plays.
    if (this.stickerContainer.childCount >= 20)
    {
      AudioManager.Instance.PlaySoundEffect("UI/Error", 1f, 0.2f);
    }
    else
    {
      GamePageManager.gamePageInstance.SetSounds(new string[3]
      {
        "Vo/45",
        "Vo/46",
        "Vo/47"
      });
      GamePageManager.gamePageInstance.PlayRandomSound();
      float scale = 0.8f;
      Image component = go.transform.Find("Icon").GetComponent<Image>();
      GameObject target = new GameObject(component.sprite.name);
      target.transform.parent = this.stickerContainer;
      target.transform.localPosition = new Vector3(0.0f, 1f, -0.2f);
      // Starts at zero scale so the sticker pops up to 0.8 with an overshoot.
      target.transform.localScale = Vector3.one * scale * 0.0f;
      target.transform.DOScale(Vector3.one * scale, 0.3f).SetEase<Tweener>(Ease.OutBack);
      SpriteRenderer spriteRenderer = target.AddComponent<SpriteRenderer>();
      spriteRenderer.sprite = component.sprite;
      spriteRenderer.sortingLayerName = "UI";
      spriteRenderer.sortingOrder = 0;
      target.AddComponent<BoxCollider2D>().isTrigger = true;
      SpriteDrag spriteDrag = target.AddComponent<SpriteDrag>();
      spriteDrag.dragCheckUGUI = false;
      spriteDrag.dragOffsetZ = -1f;
      spriteDrag.isDragOriginPoint = true;
      spriteDrag.dragOffset = new Vector2(-0.25f, 0.25f);
      spriteDrag.OnEndDragAction += (Action<SpriteDrag>) (obj =>
      {
        obj.transform.localScale = Vector3.one * scale;
        // When a drag ends, a sticker that is not over a UI-layer collider is discarded by
        // shrinking it and then destroying it.
        Collider2D[] collider2DArray = Physics2D.OverlapPointAll((Vector2) obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
        if (collider2DArray != null && collider2DArray.Length != 0)
          return;
        Transform temp = obj.transform;
        // Destroy here receives the SpriteDrag component, so only dragging stops; the tween
        // afterwards removes the GameObject.
        UnityEngine.Object.Destroy((UnityEngine.Object) obj);
        temp.DOScale(Vector3.zero, scale).SetEase<Tweener>(Ease.InBack).OnComplete<Tweener>((TweenCallback) (() => UnityEngine.Object.Destroy((UnityEngine.Object) ((Component) temp).gameObject)));
      });
      Vector3 mousePrePos = Vector3.zero;
      spriteDrag.OnDragAction += (Action<SpriteDrag>) (obj =>
      {
        // Flips the sticker to face the direction of horizontal mouse movement; moves of 0.01
        // pixels or less keep the current facing.
        float num = Input.mousePosition.x - mousePrePos.x;
        if ((double) Mathf.Abs(num) > 0.00999999977648258)
        {
          if ((double) num < 0.0)
            spriteDrag.spriteRender.flipX = true;
          else
            spriteDrag.spriteRender.flipX = false;
        }
        mousePrePos = Input.mousePosition;
        Collider2D[] collider2DArray = Physics2D.OverlapPointAll((Vector2) obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
        if (collider2DArray == null || collider2DArray.Length == 0)
        {
          // Outside the drop area the sticker wobbles and turns grey to show that releasing it
          // there will discard it.
          float num1 = Mathf.Sin((float) Time.frameCount) * 0.1f;
          ((Component) spriteDrag).transform.localScale += new Vector3(num1, num1, 1f);
          spriteRenderer.color = Color.gray;
        }
        else
        {
          obj.transform.localScale = Vector3.one * scale;
          spriteRenderer.color = Color.white;
        }
      });
    }
  }

  /// <summary>
  /// Hue is in degrees; index 1 holds the raw 0 to 255 maximum and index 2 the saturation ratio, in
  /// the reverse of the usual order.
  /// </summary>
  private float[] RGBConvertToHSV(Color32 rgb)
  {
    float num1 = (float) rgb.r;
    float num2 = (float) rgb.g;
    float num3 = (float) rgb.b;
    float[] numArray = new float[3];
    float num4 = Math.Max(num1, Math.Max(num2, num3));
    float num5 = Math.Min(num1, Math.Min(num2, num3));
    if ((double) num1 == (double) num4)
      numArray[0] = (float) (((double) num2 - (double) num3) / ((double) num4 - (double) num5));
    if ((double) num2 == (double) num4)
      numArray[0] = (float) (2.0 + ((double) num3 - (double) num1) / ((double) num4 - (double) num5));
    if ((double) num3 == (double) num4)
      numArray[0] = (float) (4.0 + ((double) num1 - (double) num2) / ((double) num4 - (double) num5));
    numArray[0] *= 60f;
    if ((double) numArray[0] < 0.0)
      numArray[0] += 360f;
    numArray[1] = num4;
    numArray[2] = (num4 - num5) / num4;
    return numArray;
  }

  /// <summary>
  /// Returns hue, saturation and value, with saturation and value from 0 to 1; grey input returns
  /// hue 0 and saturation 0.
  /// </summary>
  private float[] rgb2hsv(Color32 color)
  {
    int r = (int) color.r;
    int g = (int) color.g;
    int b = (int) color.b;
    float num1 = 0.0f;
    float num2 = 0.0f;
    float num3 = 0.0f;
    float[] numArray = new float[3];
    float val1_1 = (float) r / (float) byte.MaxValue;
    float val1_2 = (float) g / (float) byte.MaxValue;
    float val1_3 = (float) b / (float) byte.MaxValue;
    float num4 = Math.Min(val1_1, Math.Min(val1_2, val1_3));
    float num5 = Math.Max(val1_1, Math.Max(val1_2, val1_3));
    if ((double) num4 == (double) num5)
    {
      float num6 = num4;
      float[] numArray1;
      float[] numArray2 = numArray1 = numArray;
      numArray1[1] = numArray1[0] = 0.0f;
      numArray2[2] = num6;
      return numArray;
    }
    float num7 = (double) val1_1 != (double) num4 ? ((double) val1_3 != (double) num4 ? val1_3 - val1_1 : val1_1 - val1_2) : val1_2 - val1_3;
    float num8 = (double) val1_1 != (double) num4 ? ((double) val1_3 != (double) num4 ? 5f : 1f) : 3f;
    // Pure red (1,0,0) has its minimum on green, so the sector offset is 5 and the ratio (0 - 1) /
    // 1 = -1, giving 60 * (5 + 1) = 360.
    float num9 = 60f * (num8 - num7 / (num5 - num4));
    float num10 = (float) (((double) num5 - (double) num4) / (double) num5);
    float num11 = num5;
    numArray[0] = num9;
    numArray[1] = num10;
    numArray[2] = num11;
    return numArray;
  }

  /// <summary>
  /// Everything is reset only after the player confirms in the dialog.
  /// </summary>
  public void ClearAll()
  {
    ConfirmPopUpController alert = ConfirmPopUpController.CreateAlert();
    alert.txtInfo.fontSize += 5;
    alert.Show("Delete it?", (Action<bool>) (obj =>
    {
      if (!obj)
        return;
      this.ResetBGColor();
      this.pattern.sprite = (Sprite) null;
      this.bandagePaint.ClearCanvas();
      foreach (Transform componentsInChild in this.stickerContainer)
        UnityEngine.Object.Destroy((UnityEngine.Object) componentsInChild.gameObject);
    }));
  }

  protected override void OnClose()
  {
    base.OnClose();
    GamePageManager.gamePageInstance.ResetSoundRandCount();
  }

  public class HSV
  {
    public float h;
    public float s;
    public float v;

    public HSV(float _h, float _s, float _v)
    {
      this.h = _h;
      this.s = _s;
      this.v = _v;
    }
  }
}
