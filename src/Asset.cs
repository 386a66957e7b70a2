using UnityEngine;

public enum AssetPath
{
    Resources,
    StreamingAssets
}

public enum AssetType
{
    Texture2D,
    Sprite,
    Sprites
}

public enum WarpMode
{
    Repeat,
    Clamp
}

/// <summary>
/// One texture or sprite a page preloads, and where it is read from.
/// </summary>
[System.Serializable]
public class Asset
{
    public AssetPath folder;
    public AssetType type;
    public bool cache;
    public string path;
    public bool readable;
    public WarpMode warpMode;
    public Vector2 pivot = new Vector2(0.5f, 0.5f);
    public SpriteMeshType meshType;
}
