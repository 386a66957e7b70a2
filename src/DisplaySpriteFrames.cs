using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one of its frames on the Image beside it: the one at displayIndex.
/// </summary>
public class DisplaySpriteFrames : MonoBehaviour
{
    public Sprite[] frames = new Sprite[0];

    private int _displayIndex;

    public int displayIndex
    {
        get { return _displayIndex; }
        set
        {
            _displayIndex = value;
            GetComponent<Image>().sprite = frames[value];
        }
    }
}
