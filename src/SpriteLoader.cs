using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads a picture file as a sprite.
/// </summary>
public static class SpriteLoader
{
    public enum ResourceType
    {
        StreamingAssets
    }

    /// <summary>
    /// Loads path (relative to the streaming-assets folder) and hands the sprite to callBack.
    /// </summary>
    public static IEnumerator LoadTexture(ResourceType type, string path, Action<Sprite> callBack)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + path);
        yield return www;
        Texture2D texture = www.texture;
        Rect rect = new Rect(0, 0, texture.width, texture.height);
        callBack(Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f)));
    }
}
