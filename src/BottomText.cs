using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The story text bar at the bottom of a level scene: the speaker's head icon, the line and the
/// next button. The bar hides when next is pressed, until the next line shows it again.
/// </summary>
public class BottomText : MonoBehaviour
{
    /// <summary>
    /// The bar of the scene now open (AudioHelper shows the lines on it).
    /// </summary>
    public static BottomText Instance;

    public GameObject panel;
    public Image headIcon;
    public Text text;

    public event Action OnNextClick;

    void Awake()
    {
        Instance = this;
        HideText();
    }

    /// <summary>
    /// Shows the line with the head icon on the right or left side of the bar.
    /// </summary>
    public void ShowText(string line, bool right)
    {
        panel.SetActive(true);
        text.text = line;
        Vector3 pos = headIcon.transform.localPosition;
        pos.x = right ? Mathf.Abs(pos.x) : -Mathf.Abs(pos.x);
        headIcon.transform.localPosition = pos;
    }

    public void HideText()
    {
        panel.SetActive(false);
    }

    /// <summary>
    /// The next button's click.
    /// </summary>
    public void OnClickNext()
    {
        HideText();
        if (OnNextClick != null)
        {
            OnNextClick();
        }
    }
}
