/*
 * Shows a chat-style message sequence read from a CSV file. Each tap on the mask plays the next
 * voice line and types its text into a new bubble. Taps are disabled while a voice plays and
 * enabled again when it ends, until the last message fires OnMessageFinished. Awake finds the
 * children and loads the data; Start then records the content's resting y and hooks up the click.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MessageView : MonoBehaviour{
	[System.Serializable]
	public class MessageData{
		public int roleIndex;
		public string voFileName;
		public string voText;
	}
	public RectTransform handClickTip;

	public TextAsset messageCsv;
	public Sprite[] headIconSprites;

	MessageData[] messageDatas;

	RectTransform _messageContent;
	Image _messageClickView;

	float messageContentStartYPos;

	int _currentMessageIndex;

	public UnityEvent OnMessageFinished = new UnityEvent();

	void Start () {
		if(_messageContent){
	        messageContentStartYPos = _messageContent.anchoredPosition.y;			
		}
		if(_messageClickView){
			_messageClickView.raycastTarget = false;
			_messageClickView.GetComponent<UITouchScale>().onTouchClick.AddListener(OnMessageViewClick);
		}
		// The hand hint is placed at a fixed spot inside its parent.
		handClickTip.anchoredPosition = new Vector2(24f,120f);
	}

	void Awake () {
		_messageContent = transform.Find("Mask/Content").GetComponent<RectTransform>();
		_messageClickView = transform.Find("Mask").GetComponent<Image>();
		ReadData();
	}

	/// <summary>
	/// Row 0 is skipped as a header. Each later row is read as role, voice file, text; the role
	/// must parse as an int.
	/// </summary>
	void ReadData(){
		if(messageCsv == null){
			return;
		}
		var data = CSV.Decode(messageCsv.ToString());
		messageDatas = new MessageData[data.Count - 1];
		for(int i = 1; i < data.Count; i ++){
			var row = data[i];
			var mdata = new MessageData();
			mdata.roleIndex = int.Parse(row[0]);
			mdata.voFileName = row[1];
			mdata.voText = row[2];
			messageDatas[i-1] = mdata;
		}
	}


    public void StartMessage()
    {
        StartCoroutine(_StartMessage());
    }

    IEnumerator _StartMessage()
    {
		// Waiting until the end of the frame keeps the opening tap from also counting as a message
		// click.
		yield return new WaitForEndOfFrame();
        _messageClickView.raycastTarget = true;
        handClickTip.gameObject.SetActive(true);
    }
    public void OnMessageViewClick(){
		_messageClickView.raycastTarget = false;
		handClickTip.gameObject.SetActive(false);
		AudioManager.Instance.PlaySoundEffect("Sounds/LV4/message");
		ShowNextMessage();
	}
	
	public void ShowNextMessage(){
		if(messageDatas == null){
			return;
		}
        if (_currentMessageIndex < messageDatas.Length)
        {
            var mdata = messageDatas[_currentMessageIndex];
            AddNewMessage(mdata.roleIndex, mdata.voText, mdata.voFileName);
            _currentMessageIndex++;
        }
	}

	/// <summary>
	/// The bubble height allows 22 characters per line (integer division), 10 units per line on top
	/// of 82. For example, 50 characters gives 50/22 + 1 = 3 lines and a height of 112.
	/// </summary>
	void AddNewMessage(int roleIndex, string text , string voFileName){
		var count = text.Length;
		float lineCount = count/22 + 1;
		float boxHeight = 82 + lineCount*10;
		// Role 1 uses the sent-bubble prefab; any other role uses the received one.
		string resPath = roleIndex == 1 ? "MessageSend" : "MessageRecieve";
		var res = Resources.Load<Transform>(resPath);
		Transform messageBox = Instantiate(res.transform);
		messageBox.parent = _messageContent;
		messageBox.localScale = Vector3.one;
		var boxTransform = messageBox.GetComponent<RectTransform>();
		var rectSize = boxTransform.sizeDelta;
		rectSize.y = boxHeight;
		boxTransform.sizeDelta = rectSize;
		var box = messageBox.GetComponent<NewMessageBox>();
		box.messageText.text = string.Empty;
		float voTime = AudioManager.Instance.PlaySoundEffectWithCallBack(voFileName, 1, 0.0f, () =>{
			CheckMessageFinished();
		});
		// Text is typed out over 80% of the voice length, so it finishes before the voice callback
		// re-enables taps.
		box.messageText.DOText(text, voTime*0.8f);
		CheckMessageViewDisplay();
	}

	/// <summary>
	/// Adds up the heights of the active bubbles. If they overflow the content, it scrolls by the
	/// excess: a sum of 500 in a 400-high box with a start of 0 moves the content to y = 100.
	/// </summary>
	void CheckMessageViewDisplay(){
		var rectSize = _messageContent.sizeDelta;
		float sizeSum = 0;
		foreach(RectTransform item in _messageContent){
			if(item.gameObject.activeSelf)
				sizeSum += item.sizeDelta.y;
		}
		if(sizeSum > rectSize.y){
			_messageContent.DOAnchorPosY( sizeSum - rectSize.y + messageContentStartYPos , 0.5f);
		}
	}

	void CheckMessageFinished(){
		if(_currentMessageIndex == messageDatas.Length){
			OnMessageFinished.Invoke();
		}else{
			_messageClickView.raycastTarget = true;
			handClickTip.gameObject.SetActive(true);
		}
	}
}
