using UnityEngine;

public class ResManager
{
    /// <summary>
    /// The streaming-assets folder as a file:// URL ending in a slash, so an asset path can be
    /// appended.
    /// </summary>
    public static string streamingAssetPath
    {
        get { return "file://" + Application.streamingAssetsPath + "/"; }
    }
}
