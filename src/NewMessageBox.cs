/*
 * Pops each new message bubble in. Awake finds the head icon and the text background and shrinks
 * both to zero, and Start scales them up to full size over 0.5s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NewMessageBox : MonoBehaviour {
	[HideInInspector]
	public Image headIcon;
	[HideInInspector]
	public Text messageText;

	void Awake () {
		headIcon = transform.Find("HeadIcon").GetComponent<Image>();
		messageText = transform.Find("TextBG").GetComponentInChildren<Text>();
		messageText.transform.parent.localScale = Vector3.zero;
		headIcon.transform.localScale = Vector3.zero;
	}

	void Start () {
		messageText.transform.parent.DOScale(Vector3.one,0.5f);
		headIcon.transform.DOScale(Vector3.one,0.5f);
	}
}
