/*
 * Runs a bike-decorating popup with four tool bars (pencil, pattern, color, sticker), and only one
 * bar sits under secondContent at a time. ShowSecondBar swaps a bar in. For the pencil bar it
 * turns sticker colliders off, so Update can pass pointer positions to bandagePaint; the other
 * bars turn them back on so stickers can be dragged. Button handlers pick a pen color or colorful
 * mode from the button's name suffix, set hue, saturation and value on colorMat from the button's
 * sibling index, load a pattern sprite, or spawn draggable sticker sprites. ClearAll undoes all
 * four after a confirmation.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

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
  /// Indexed by a pen button's numeric name suffix minus one, so suffixes 1 to 15 map to the 15
  /// entries.
  /// </summary>
  private Color32[] penColors = new Color32[15]{new Color32(byte.MaxValue, 117, 3, byte.MaxValue), new Color32(byte.MaxValue, 179, 3, byte.MaxValue), new Color32(byte.MaxValue, 237, 3, byte.MaxValue), new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue), new Color32(146, 65, 0, byte.MaxValue), new Color32(0, 196, 0, byte.MaxValue), new Color32(0, 196, 137, byte.MaxValue), new Color32(0, 196, 191, byte.MaxValue), new Color32(0, 152, 196, byte.MaxValue), new Color32(0, 96, 196, byte.MaxValue), new Color32(9, 0, 202, byte.MaxValue), new Color32(83, 0, 202, byte.MaxValue), new Color32(198, 19, 216, byte.MaxValue), new Color32(239, 2, 103, byte.MaxValue), new Color32(72, 72, 72, byte.MaxValue)};
  private Color32[] dibanColors = new Color32[15]{new Color32(242, 238, 156, byte.MaxValue), new Color32(242, 224, 166, byte.MaxValue), new Color32(242, 205, 166, byte.MaxValue), new Color32(245, 163, 138, byte.MaxValue), new Color32(250, 150, 155, byte.MaxValue), new Color32(253, 150, 212, byte.MaxValue), new Color32(216, 150, 242, byte.MaxValue), new Color32(164, 150, 242, byte.MaxValue), new Color32(136, 168, 233, byte.MaxValue), new Color32(134, 219, 251, byte.MaxValue), new Color32(143, byte.MaxValue, 251, byte.MaxValue), new Color32(143, byte.MaxValue, 202, byte.MaxValue), new Color32(147, byte.MaxValue, 134, byte.MaxValue), new Color32(148, 80, 55, byte.MaxValue), new Color32(238, 238, 238, byte.MaxValue)};
  /// <summary>
  /// One preset per color button, chosen by the button's sibling index, so button order in the
  /// hierarchy must follow this array.
  /// </summary>
  private HSV[] _hsvs = new HSV[15]
  {
    new HSV(80f, 0.9f, 1f),
    new HSV(64f, 0.9f, 1f),
    new HSV(46f, 1.27f, 1.2f),
    new HSV(22f, 1.07f, 1.2f),
    new HSV(19f, 1.07f, 1.26f),
    new HSV(0.0f, 0.94f, 1.26f),
    new HSV(312f, 1.07f, 1.1f),
    new HSV(275f, 1.07f, 1.1f),
    new HSV(256f, 1.07f, 1.1f),
    new HSV(235f, 1.07f, 1.1f),
    new HSV(214f, 1.07f, 1.1f),
    new HSV(193f, 1.07f, 1.1f),
    new HSV(153f, 1.07f, 1.1f),
    new HSV(53f, 1.41f, 0.82f),
    new HSV(0.0f, 0.0f, 1.18f)
  };

  private void Awake()
  {
    // Kept hidden until ShowSecondBar parents one of them under secondContent.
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
    // Assigned before handing off to base.Start, whose coroutine is returned so Unity runs it as
    // this Start.
    this.checkViewLoaded = MakeupPageManager.Instance.gameViewController;
    this.ResetBGColor();
    return base.Start();
  }

  private void ResetBGColor()
  {
    // Default material values, which ClearAll also restores.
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
    // The pencil bar is shown first, which also starts the hand hint.
    this.ShowSecondBar(this.pencilIcons);
  }

  public void ShowSecondBar(RectTransform bar)
  {
    // Sends the current bar back to the popup first; ClearSecondBarContent handles only child 0,
    // so a single bar is expected there.
    this.ClearSecondBarContent();
    bar.gameObject.SetActive(true);
    bar.SetParent(this.secondContent);
    bar.localScale = Vector3.one;
    // The bar starts 30% of its width to the right and slides to 0 over one second after a 0.1 s
    // delay, with an overshoot ease; for example, an 800-wide bar begins at x = 240.
    bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0.0f);
    this.secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, this.secondContent.sizeDelta.y);
    this.secondContent.anchoredPosition = Vector2.zero;
    // Kills any running tween on the bar, so quickly choosing it again does not stack slides.
    bar.DOKill();
    bar.DOAnchorPosX(0f, 1f).SetDelay(0.1f).SetEase(Ease.OutBack);
    if (bar == this.pencilIcons)
    {
      // With the pencil active, sticker colliders are disabled (inactive children included), so
      // presses paint instead of picking up a sticker.
      foreach (Collider2D collider in this.stickerContainer.GetComponentsInChildren<Collider2D>(true))
        collider.enabled = false;
      if (this.handTip)
      {
        this.handTip.gameObject.SetActive(true);
        // The hint nudges by (50, 50) over 0.85 s for four loops and then destroys itself; after
        // that the Unity null check above fails, so the hint appears only once.
        this.handTip.DOAnchorPos(this.handTip.anchoredPosition + new Vector2(50f, 50f), 0.85f).SetLoops(4).OnComplete(() => UnityEngine.Object.Destroy(this.handTip.gameObject));
      }
    }
    else
    {
      foreach (Collider2D collider in this.stickerContainer.GetComponentsInChildren<Collider2D>(true))
        collider.enabled = true;
      // Choosing any other bar removes the hint at once.
      if (this.handTip)
        UnityEngine.Object.Destroy(this.handTip.gameObject);
    }
  }

  private void ClearSecondBarContent()
  {
    // Empty content means there is nothing to return.
    if (this.secondContent.childCount <= 0)
      return;
    RectTransform child = this.secondContent.GetChild(0) as RectTransform;
    child.SetParent(this.transform);
    // The bar moves back under the popup and is parked off-screen, hidden until it is chosen
    // again.
    child.anchoredPosition = new Vector2(2000f, 2000f);
    child.gameObject.SetActive(false);
  }

  private void Update()
  {
    // Painting runs only while no purchase popup exists and the pencil bar is the one under
    // secondContent.
    if (IapPopUp.Instance != null || this.secondContent.childCount <= 0 || this.secondContent.GetChild(0) != this.pencilIcons)
      return;
    if (Input.GetMouseButton(0))
    {
      // Tests the cursor's world point against UI-layer colliders; outside all of them the stroke
      // ends, so dragging off the paint area breaks the line.
      Collider2D[] colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), 1 << LayerMask.NameToLayer("UI"));
      if (colliders == null || colliders.Length == 0)
        this.bandagePaint.EndDraw();
      else
        this.bandagePaint.Drawing(Input.mousePosition);
    }
    else
    {
      // Ends the stroke on the release frame; while the button is idle, nothing happens.
      if (!Input.GetMouseButtonUp(0))
        return;
      this.bandagePaint.EndDraw();
    }
  }

  public void ChangePenColor(GameObject go)
  {
    // Takes the text after the last underscore, or the whole name if there is none; for example,
    // "pen_3" gives "3" and the color (255, 237, 3).
    string suffix = go.name.Substring(go.name.LastIndexOf("_") + 1);
    // "-1" selects colorful line mode and leaves penColor unchanged; any other suffix must parse
    // to a number from 1 to 15.
    if (suffix == "-1")
    {
      this.bandagePaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
    }
    else
    {
      this.bandagePaint.paintType = RenderTexturePainter.PaintType.DrawLine;
      this.bandagePaint.penColor = this.penColors[int.Parse(suffix) - 1];
    }
    // Loads the three-clip voice pool before picking one at random; pattern and sticker actions
    // use the same pool.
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
    // The sibling index picks the preset, so the 15 color buttons must sit in the same order as
    // _hsvs.
    int indexInParent = DisplayGameObjects.GetIndexInParent(go);
    this.ChangeBgColor(indexInParent);
  }

  private void ChangeBgColor(int index)
  {
    HSV hsv = this._hsvs[index];
    this.colorMat.SetFloat("_Hue", hsv.h);
    this.colorMat.SetFloat("_Saturation", hsv.s);
    this.colorMat.SetFloat("_Value", hsv.v);
  }

  public void ChangePattern(GameObject go)
  {
    string suffix = go.name.Substring(go.name.LastIndexOf("_") + 1);
    // For example, "pattern_4" loads "Level2/pattern/figure_4.png" from StreamingAssets.
    string path = "Level2/pattern/figure_" + suffix + ".png";
    // Loading runs as a coroutine and the sprite is set in its callback, so the pattern appears
    // only once the load completes.
    this.StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, spr => this.pattern.sprite = spr));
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
    // At most 20 stickers; any further tap only plays the error sound.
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
      // The sticker copies the sprite of the button's "Icon" child and takes that sprite's name.
      Image icon = go.transform.Find("Icon").GetComponent<Image>();
      GameObject target = new GameObject(icon.sprite.name);
      target.transform.parent = this.stickerContainer;
      target.transform.localPosition = new Vector3(0.0f, 1f, -0.2f);
      // Starts at zero scale and pops up to 0.8 in 0.3 s.
      target.transform.localScale = Vector3.one * scale * 0.0f;
      target.transform.DOScale(Vector3.one * scale, 0.3f).SetEase(Ease.OutBack);
      SpriteRenderer spriteRenderer = target.AddComponent<SpriteRenderer>();
      spriteRenderer.sprite = icon.sprite;
      spriteRenderer.sortingLayerName = "UI";
      spriteRenderer.sortingOrder = 0;
      // ShowSecondBar toggles this trigger box when bars switch; it is added after the sprite is
      // set, so Unity fits the box to that sprite.
      target.AddComponent<BoxCollider2D>().isTrigger = true;
      SpriteDrag spriteDrag = target.AddComponent<SpriteDrag>();
      spriteDrag.dragCheckUGUI = false;
      spriteDrag.dragOffsetZ = -1f;
      spriteDrag.isDragOriginPoint = true;
      spriteDrag.dragOffset = new Vector2(-0.25f, 0.25f);
      // On drop the scale resets. A sticker released outside every UI-layer collider loses its
      // SpriteDrag, shrinks to zero over 0.8 s (the scale is reused as the duration) and is
      // destroyed.
      spriteDrag.OnEndDragAction += drag =>
      {
        drag.transform.localScale = Vector3.one * scale;
        Collider2D[] colliders = Physics2D.OverlapPointAll(drag.transform.position, 1 << LayerMask.NameToLayer("UI"));
        if (colliders != null && colliders.Length != 0)
          return;
        Transform temp = drag.transform;
        // Removing SpriteDrag first stops the sticker from being grabbed while it shrinks.
        UnityEngine.Object.Destroy(drag);
        temp.DOScale(Vector3.zero, scale).SetEase(Ease.InBack).OnComplete(() => UnityEngine.Object.Destroy(temp.gameObject));
      };
      // Holds this sticker's last pointer position for the drag callback; it starts at zero, so
      // the first drag frame compares against the screen origin.
      Vector3 mousePrePos = Vector3.zero;
      spriteDrag.OnDragAction += drag =>
      {
        float moveX = Input.mousePosition.x - mousePrePos.x;
        // Flips the sprite to face the horizontal pointer movement, ignoring moves of 0.01 px or
        // less.
        if (Mathf.Abs(moveX) > 0.01f)
        {
          if (moveX < 0.0f)
            spriteDrag.spriteRender.flipX = true;
          else
            spriteDrag.spriteRender.flipX = false;
        }
        mousePrePos = Input.mousePosition;
        Collider2D[] colliders = Physics2D.OverlapPointAll(drag.transform.position, 1 << LayerMask.NameToLayer("UI"));
        if (colliders == null || colliders.Length == 0)
        {
          // Outside the UI-layer colliders the sticker wobbles by sin(frameCount) × 0.1 each frame
          // and turns gray, signalling that releasing here deletes it.
          float wobble = Mathf.Sin(Time.frameCount) * 0.1f;
          spriteDrag.transform.localScale += new Vector3(wobble, wobble, 1f);
          spriteRenderer.color = Color.gray;
        }
        else
        {
          // Back over a UI-layer collider, the scale and white tint are restored.
          drag.transform.localScale = Vector3.one * scale;
          spriteRenderer.color = Color.white;
        }
      };
    }
  }

  /// <summary>
  /// Works on raw 0–255 channel values and returns hue in degrees, then the largest channel, then
  /// (max − min) / max; when channels tie for the maximum, the later check wins (blue over green
  /// over red).
  /// </summary>
  private float[] RGBConvertToHSV(Color32 rgb)
  {
    float red = rgb.r;
    float green = rgb.g;
    float blue = rgb.b;
    float[] hsv = new float[3];
    float max = Math.Max(red, Math.Max(green, blue));
    float min = Math.Min(red, Math.Min(green, blue));
    if (red == max)
      hsv[0] = (green - blue) / (max - min);
    if (green == max)
      hsv[0] = 2.0f + (blue - red) / (max - min);
    if (blue == max)
      hsv[0] = 4.0f + (red - green) / (max - min);
    hsv[0] *= 60f;
    // A negative hue from the red branch, such as −30, wraps to 330.
    if (hsv[0] < 0.0f)
      hsv[0] += 360f;
    hsv[1] = max;
    hsv[2] = (max - min) / max;
    return hsv;
  }

  private float[] rgb2hsv(Color32 color)
  {
    int r = color.r;
    int g = color.g;
    int b = color.b;
    float[] hsv = new float[3];
    // Scales channels to 0–1; the result is hue in degrees, then saturation, then value.
    float red = r / (float) byte.MaxValue;
    float green = g / (float) byte.MaxValue;
    float blue = b / (float) byte.MaxValue;
    float min = Math.Min(red, Math.Min(green, blue));
    float max = Math.Max(red, Math.Max(green, blue));
    // Gray input such as (128, 128, 128) gives hue and saturation 0 and a value of about 0.5.
    if (min == max)
    {
      hsv[1] = hsv[0] = 0.0f;
      hsv[2] = min;
      return hsv;
    }
    // The lowest channel picks the formula: red lowest uses green − blue with offset 3, blue
    // lowest uses red − green with offset 1, otherwise blue − red with offset 5; pure green (0, 1,
    // 0) gives 60 × (3 − 1) = 120.
    float delta = red != min ? (blue != min ? blue - red : red - green) : green - blue;
    float sector = red != min ? (blue != min ? 5f : 1f) : 3f;
    // Pure red (1,0,0) has its minimum on green and blue, so the sector offset is 1 and the ratio
    // (1 - 0) / 1 = 1, giving 60 * (1 - 1) = 0.
    hsv[0] = 60f * (sector - delta / (max - min));
    hsv[1] = (max - min) / max;
    hsv[2] = max;
    return hsv;
  }

  public void ClearAll()
  {
    ConfirmPopUpController alert = ConfirmPopUpController.CreateAlert();
    // Enlarges the alert text by five points for this prompt.
    alert.txtInfo.fontSize += 5;
    alert.Show("Delete it?", confirmed =>
    {
      // Declining leaves everything as it was.
      if (!confirmed)
        return;
      this.ResetBGColor();
      this.pattern.sprite = null;
      this.bandagePaint.ClearCanvas();
      // Unity defers Destroy to the end of the frame, so destroying each child does not disturb
      // this loop over the container.
      foreach (Transform sticker in this.stickerContainer)
        UnityEngine.Object.Destroy(sticker.gameObject);
    });
  }

  protected override void OnClose()
  {
    base.OnClose();
    // Resets the random-sound counter on close, as OnStart does on open.
    GamePageManager.gamePageInstance.ResetSoundRandCount();
  }

  /// <summary>
  /// Reference type holding one hue, saturation and value preset for colorMat.
  /// </summary>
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
