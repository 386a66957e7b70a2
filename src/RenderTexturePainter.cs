/*
 * Keeps a 512 by 512 texture, cleared to transparent, as the sprite of the object's
 * SpriteRenderer. Each Drawing call turns a screen point into texture pixels and stamps filled
 * circles along the segment from the previous point. EndDraw ends the stroke, so the next call
 * starts a new one without joining the two.
 */
using UnityEngine;

/// <summary>
/// A canvas of Width x Height pixels shown by the SpriteRenderer beside it (100 pixels a unit,
/// centred on the object). Drawing paints round strokes from the last point into its texture.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    public enum PaintType
    {
        DrawLine,
        DrawColorfulLine
    }

    /// <summary>
    /// At 100 pixels a unit, the canvas spans 5.12 units at scale 1.
    /// </summary>
    private const float PixelsPerUnit = 100f;
    private const int BrushRadius = 8;
    private const int Width = 512;
    private const int Height = 512;

    public PaintType paintType;
    public Color penColor = Color.red;

    private Texture2D _texture;
    private bool _drawing;
    private Vector2 _lastPoint;
    /// <summary>
    /// The hue for colourful lines. It advances on every stamp and wraps below 1.
    /// </summary>
    private float _hue;

    void Awake()
    {
        _texture = new Texture2D(Width, Height);
        ClearCanvas();
        Rect rect = new Rect(0, 0, Width, Height);
        GetComponent<SpriteRenderer>().sprite = Sprite.Create(_texture, rect, new Vector2(0.5f, 0.5f), PixelsPerUnit);
    }

    public void Drawing(Vector3 screenPos)
    {
        Vector2 point = ScreenToPixel(screenPos);
        if (!_drawing)
        {
            _drawing = true;
            _lastPoint = point;
        }
        // Stamps a dot every half radius along the stroke so it has no gaps.
        float step = BrushRadius * 0.5f;
        // For example, points 20 pixels apart give a step of 4 and a count of 5, with stamps at 4,
        // 8, 12, 16 and 20 pixels. The start point was already stamped by the previous call.
        int count = Mathf.CeilToInt(Vector2.Distance(_lastPoint, point) / step);
        for (int i = 1; i <= count; i++)
        {
            Stamp(Vector2.Lerp(_lastPoint, point, (float)i / count));
        }
        // When the distance is zero, as at a stroke's first point, the loop stamps nothing.
        if (count == 0)
        {
            Stamp(point);
        }
        _lastPoint = point;
        // One upload per call, after all the stamps.
        _texture.Apply();
    }

    public void EndDraw()
    {
        _drawing = false;
    }

    public void ClearCanvas()
    {
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                _texture.SetPixel(x, y, Color.clear);
            }
        }
        _texture.Apply();
    }

    private Vector2 ScreenToPixel(Vector3 screenPos)
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(screenPos);
        Vector3 scale = transform.lossyScale;
        // The world offset is divided by the lossy scale to undo the object's scaling, converted
        // to pixels, then shifted by half the size so the origin moves to the texture's corner.
        // For example, a point 1 unit right of the object at scale 1 maps to x 356.
        float x = (world.x - transform.position.x) / scale.x * PixelsPerUnit + Width * 0.5f;
        float y = (world.y - transform.position.y) / scale.y * PixelsPerUnit + Height * 0.5f;
        return new Vector2(x, y);
    }

    private void Stamp(Vector2 center)
    {
        Color color = NextColor();
        int cx = Mathf.RoundToInt(center.x);
        int cy = Mathf.RoundToInt(center.y);
        // The bounds clamp to 0 to 511, so stamps near or past the edges write only the part that
        // lies inside the texture.
        for (int x = Mathf.Max(0, cx - BrushRadius); x <= Mathf.Min(Width - 1, cx + BrushRadius); x++)
        {
            for (int y = Mathf.Max(0, cy - BrushRadius); y <= Mathf.Min(Height - 1, cy + BrushRadius); y++)
            {
                // Inside the circle when the squared distance is at most 64.
                if ((x - cx) * (x - cx) + (y - cy) * (y - cy) <= BrushRadius * BrushRadius)
                {
                    _texture.SetPixel(x, y, color);
                }
            }
        }
    }

    private Color NextColor()
    {
        if (paintType == PaintType.DrawLine)
        {
            return penColor;
        }
        // Each stamp moves the hue by 0.005, so a full rainbow takes 200 stamps.
        _hue = (_hue + 0.005f) % 1f;
        return Color.HSVToRGB(_hue, 1f, 1f);
    }
}
