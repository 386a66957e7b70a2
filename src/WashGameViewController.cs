/*
 * Runs the tool steps of a character-care mini-game. Dragging a tool onto its collider fires a
 * hover handler, which plays tweens, popups, sounds and mainArmature slot changes. Each finished
 * step goes through SetToolDone: it disables the tool, plays star and particle feedback, then
 * after 1.8 s counts the completed entries in tools. A count of five finishes the level through
 * OnGameDone and WashPageManager.SetLevelComplete; other counts unlock the next tool. The visible
 * state lives in slot display indices under mainArmature's "slots" child. Timed steps are
 * coroutines started on this component, so they stop if its GameObject is deactivated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening; 
using System.Collections;
using Bone2D;

public class WashGameViewController : BaseView {
	[Space]
	public AudioClip bgm;
	public Level4Story story;
	 public Bone2D.Armature    mainArmature;  

	[Space]
	public UIToolCompleteCheck[] tools;


	void Start () {
    }



    /// <summary>
    /// After a 0.1 s delay this plays a sound and starts the story. callBack is subscribed to
    /// OnStoryEnd after StartStory is called, and each call to ShowStory adds another subscription.
    /// </summary>
    public void ShowStory(System.Action callBack)
    { 
        StartCoroutine(DelayCallBack(0.1f, () => {
         
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        story.StartStory();
            story.OnStoryEnd += () =>
            {
                callBack.Invoke();
            };
        })); 
    }

    void StartGame()
	{
	}

	protected override void PreLoadComplete ()
	{
		base.PreLoadComplete ();
    }

    public UIToolCompleteCheck creamTool;


    public void OnTool1Hover(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);

        // The offset is the collider position minus the drag trigger point's position. Applied as
        // a relative move, it puts the trigger point on the collider: with the collider at (2,1,0)
        // and the trigger at (1.5,1,0), the tool moves +0.5 on x over 0.5 s.
        Vector3 offset = tool.currentCollider.transform.position - tool.drager.triggerPos.transform.position;
        tool.transform.DOMove(offset, 0.5f).SetRelative().OnComplete(() =>
            {
          
                WashPageManager.Instance.uiController.ShowBrushToothPopup(tool.transform);

                // The tool stays locked while the popup opens; after 1 s dragging is re-enabled
                // and the tool returns to its start position.
                StartCoroutine(DelayCallBack(1f, () => {

                    tool.SetDragEnable(true);
                    tool.drager.BackPosition();
                }));
               
            });

     }

    /// <summary>
    /// Brushing completes tools[0], which is the first entry counted by SetToolDone.
    /// </summary>
    public void OnBrushToothDone()
    {
        SetToolDone(tools[0].gameObject);
        AudioManager.Instance.PlaySoundEffect("Vo/better", 1f);
       
    }

    public void OnTool2Hover(CollisionTriggerTool tool)
    {
       // The slot is looked up again on every call, and its alpha stores the progress of this step
       // between calls.
       var slot = mainArmature.transform.Find("slots").Find("Mhair5").GetComponent<Slot>();

        Color color = slot.color;
 

        // Each call removes 0.005 of alpha, so going from full alpha 1 to 0 takes 200 calls. The
        // progress event gets 1 - alpha, tagged with the tool's name.
        color.a -= 0.005f;

        float progress = 1 - color.a;
        Messenger.DispatchEvent("event_set_progress_indicator_progress", tool.name, progress);
        if (color.a <= 0)
        {
            color.a = 0;
            // Once the slot is fully faded, the collider is removed. The second bar shows only
            // after the tool's return tween ends.
            tool.RemoveCurrentCollider(() =>
            {
                tool.SetDragEnable(false);
                tool.drager.BackPosition();
                tool.drager.OnTweenOverAction += (obj) =>
                {
                    WashPageManager.Instance.uiController.ShowSecondBar(0);

                    tool.StopSounds();
                };
            }, false);

            WashPageManager.Instance.quanpingsmallParticle.transform.position = slot.transform.position;
            WashPageManager.Instance.quanpingsmallParticle.Play();

            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
        // Color is a struct, so the changed copy must be written back for the fade to take effect.
        slot.color = color;
    }

    /// <summary>
    /// Level 4
    /// </summary>
    public void One()
    {
    
        // Mhair0 and Mhiar0_1 are separate slots. One, Two, Three and Four each set one
        // combination of active state and display index for them; One, for example, shows Mhair0
        // at index 3 and Mhiar0_1 at index 2.
        mainArmature.transform.Find("slots").Find("Mhair0").gameObject.SetActive(true);
        mainArmature.transform.Find("slots").Find("Mhiar0_1").gameObject.SetActive(true);
        mainArmature.transform.Find("slots").Find("Mhair0").GetComponent<Slot>().displayIndex = 3;
        mainArmature.transform.Find("slots").Find("Mhiar0_1").GetComponent<Slot>().displayIndex = 2;
    }

    public void Two()
    {
        mainArmature.transform.Find("slots").Find("Mhair0").gameObject.SetActive(false);
        mainArmature.transform.Find("slots").Find("Mhiar0_1").gameObject.SetActive(true);
        mainArmature.transform.Find("slots").Find("Mhiar0_1").GetComponent<Slot>().displayIndex = 0;

    }

    public void Three()
    {
        mainArmature.transform.Find("slots").Find("Mhair0").gameObject.SetActive(true);
        mainArmature.transform.Find("slots").Find("Mhair0").GetComponent<Slot>().displayIndex = 1;
        mainArmature.transform.Find("slots").Find("Mhiar0_1").gameObject.SetActive(false);
     
    }

    public void Four()
    {
        mainArmature.transform.Find("slots").Find("Mhair0").gameObject.SetActive(true);
        mainArmature.transform.Find("slots").Find("Mhiar0_1").gameObject.SetActive(true);
        mainArmature.transform.Find("slots").Find("Mhair0").GetComponent<Slot>().displayIndex = 2;
        mainArmature.transform.Find("slots").Find("Mhiar0_1").GetComponent<Slot>().displayIndex = 1;
    }

    public void Over2()
    {
        AudioManager.Instance.PlaySoundEffect("Vo/72", 1f);
        // After 1.5 s a particle burst plays at the world origin, tools[1] is marked done, and its
        // touch input is turned off.
        StartCoroutine(DelayCallBack(1.5f, () =>
        {
            WashPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0, 0f, 0);
            WashPageManager.Instance.quanpingsmallParticle.Play();

            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            SetToolDone(tools[1].gameObject);
            tools[1].SetTouchEnable(false);
        }));
    }


    public void OnTool3Hover(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);

        Vector3 offset = tool.currentCollider.transform.position - tool.drager.triggerPos.transform.position;
        // Works like OnTool1Hover's aligning move, but the armature also crossfades to "ouch" over
        // 0.1 s.
        mainArmature.animator.CrossFade("ouch", 0.1f);
        tool.transform.DOMove(offset, 0.5f).SetRelative().OnComplete(() =>
        {

            // The voice line plays only when targetColliderCount is 4.
            if (tool.targetColliderCount == 4) { AudioManager.Instance.PlaySoundEffect("Vo/73", 1f,1f); }
            WashPageManager.Instance.uiController.ShowPopPimpPopup(tool.transform);
            // A fully transparent color hides the tool while the pimple popup is open;
            // PopPimpleDone makes it visible again.
            tool.transform.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        });

    }

    public void OnPopPimpleDone()
    {
        StartCoroutine(PopPimpleDone());
    }
    IEnumerator PopPimpleDone()
    {
        // Waits 1 s before the tool reappears.
        yield return new WaitForSeconds(1f);


        tools[2].transform.GetComponent<Image>().color = new Color(255, 255, 255, 255);

        var tool = tools[2];
        var cTool = tool.GetComponent<CollisionTriggerTool>();
        // The collider's transform is captured first and used for the particle position after
        // RemoveCurrentCollider runs.
        var target = cTool.currentCollider.transform;

        // Hides the first child under the collider's parent.
        target.parent.GetChild(0).gameObject.SetActive(false);
        cTool.RemoveCurrentCollider(() =>
        {
            // Completion is deferred until the tool's return tween ends, which BackPosition below
            // starts.
            cTool.drager.OnTweenOverAction += (obj) =>
            {
                SetToolDone(tool.gameObject);
            };
        },true);

        cTool.drager.BackPosition();
        cTool.SetDragEnable(true);

        WashPageManager.Instance.quanpingsmallParticle.transform.position = target.position;
        WashPageManager.Instance.quanpingsmallParticle.Play();

        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

    /// <summary>
    /// ////Level 5 MakeUp
    /// </summary>
    public void OnTool4Hover()
    {
        // Shows the mouth colour bar.
        WashPageManager.Instance.uiController.ShowMouseRedBar();
    }

    public void ChangeLipstickIcons(GameObject go)
    {
        oldMouse.gameObject.SetActive(false);
        // The icon's sibling index is used directly as the lipstick display index: the third icon
        // sets index 2.
        int index = DisplayGameObjects.GetIndexInParent(go);
        mainArmature.transform.Find("slots/lipstickcolor_11").GetComponent<Slot>().displayIndex =index;
    
        GamePageManager.gamePageInstance.SetSounds(new string[] { "Vo/great_f", "Vo/f_perfect", "Vo/good_f" });
        GamePageManager.gamePageInstance.PlayRandomSound();

    }
   
    public void ChangeEyebrowIcons(GameObject go)
    {
      
        // Eyebrow indices are shifted by one, because ClearAll uses 0 as the cleared eyebrow: the
        // first icon, at sibling 0, sets display index 1.
        int index = DisplayGameObjects.GetIndexInParent(go)+1 ;
        mainArmature.transform.Find("slots/Mbrow0").GetComponent<Slot>().displayIndex = index;

        GamePageManager.gamePageInstance.SetSounds(new string[] { "Vo/great_f", "Vo/70", "Vo/good_f" });
        GamePageManager.gamePageInstance.PlayRandomSound();

    }

    public void ChangeEyelinerIcons(GameObject go)
    { 
        int index = DisplayGameObjects.GetIndexInParent(go);
        mainArmature.transform.Find("slots/eyelash1").GetComponent<Slot>().displayIndex = index;

        GamePageManager.gamePageInstance.SetSounds(new string[] { "Vo/great_f", "Vo/71", "Vo/good_f" });
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeEyeshadowicons(GameObject go)
    {

        int index = DisplayGameObjects.GetIndexInParent(go);
        mainArmature.transform.Find("slots/eye shadow2").GetComponent<Slot>().displayIndex = index;

        GamePageManager.gamePageInstance.SetSounds(new string[] { "Vo/great_f", "Vo/69", "Vo/good_f" });
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ClearAll()
    {
        ConfirmPopUpController pop = ConfirmPopUpController.CreateAlert();
        // The alert is newly created on each call, so the +5 font size applies to that popup only.
        pop.txtInfo.fontSize += 5;

        pop.Show("Delete it?", 
            (obj) =>
            {
                // A false answer means the player declined, and nothing is changed.
                if (!obj)
                {
                    return;
                }
                 oldMouse.gameObject.SetActive(true);
                // Resets every makeup slot and shows oldMouse again. Lipstick, eyeliner and
                // eyeshadow go to -1 and the eyebrow goes to 0, matching the +1 offset in
                // ChangeEyebrowIcons.
                mainArmature.transform.Find("slots/lipstickcolor_11").GetComponent<Slot>().displayIndex = -1;
                mainArmature.transform.Find("slots/Mbrow0").GetComponent<Slot>().displayIndex = 0;
                mainArmature.transform.Find("slots/eyelash1").GetComponent<Slot>().displayIndex = -1;
                mainArmature.transform.Find("slots/eye shadow2").GetComponent<Slot>().displayIndex = -1;
            });
         
    }

    public void OkMouse()
    {
        WashPageManager.Instance.uiController.HidMouseRedBar();
    }

    public void Over4()
    {
        // Same finish as Over2, without the voice line, for tools[4].
        StartCoroutine(DelayCallBack(1.5f, () =>
        {
            WashPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0, 0f, 0);
            WashPageManager.Instance.quanpingsmallParticle.Play();

            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            SetToolDone(tools[4].gameObject);
            tools[4].SetTouchEnable(false);
        }));
    }
    /// <summary>
    /// Level 6 making Juice
    /// </summary>
    /// <param name="tool"></param>
    public void ShowMakeJuicePopup(CollisionTriggerTool tool)
    {
        // Opens the juice popup at the tool's position and plays a voice line.
        WashPageManager.Instance.uiController.ShowMakeJuicePopup(tool.transform);
        AudioManager.Instance.PlaySoundEffect("Vo/67", 1f);
    }

    public Transform oldMouse;
    public Transform mousePos;

    public void OnTool5Hover(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        // Input stays blocked until the drinking sequence finishes and BlockLayer.Remove runs.
        BlockLayer.Show("BlockLayer2");
        // Reads the juice colour that OnMakeJuiceDone wrote to the tool's cup slot, so the
        // drinking armature can show the same cup.
        int juiceBottleIndex = tool.transform.GetChild(0).Find("slots/cup_2").GetComponent<Slot>().displayIndex; 
        // The tool is parked at a fixed anchored position and hidden while the drinking armature
        // plays.
        tool.GetComponent<RectTransform>().anchoredPosition = new Vector2(-483f, -122f);
        tool.gameObject.SetActive(false);

        var target = tool.currentCollider.transform;
        var arm = target.GetChild(0).GetComponent<Bone2D.Armature>();
        arm.transform.Find("slots").Find("cup_2").GetComponent<Slot>().displayIndex = juiceBottleIndex;
        arm.gameObject.SetActive (true);
        AudioManager.Instance.PlaySoundEffect("Sounds/LV4/drink", 1f,2f);
        StartCoroutine(DelayCallBack(1.5f, () =>
        {
            arm.PlayAnimationByIndex(1, () =>
            {
                arm.transform.parent = transform;
                // After animation 1 ends, the armature is reparented to this view. After a 1 s
                // delay it moves -14 + 6.32 = -7.68 units on x over 0.7 s, and then the tool is
                // restored and marked done.
                arm.transform.DOMoveX(-14+6.32f,0.7f).SetRelative().OnComplete(()=> {
                    BlockLayer.Remove();
                    tool.gameObject.SetActive(true);
                    // backDuring is set to 0 before BackPosition is called.
                    tool.drager.backDuring = 0;
                    tool.drager.BackPosition();
                    mainArmature.animIndex = 2f;
                    SetToolDone(tool.gameObject);
                }).SetDelay(1);
                

               
            });

        }));


        tool.gameObject.SetActive(false);
      



    }

    public void OnMakeJuiceNotDone()
    {
      
    }

    public void OnMakeJuiceDone(MakeJuicePopupController controller)
    {
        // clickTool is turned off on tools[3] after the juice is made.
        tools[3].clickTool = false;
      
        var tool = tools[3].GetComponent<CollisionTriggerTool>();
        // Saves the chosen juice colour on the cup slot; OnTool5Hover later reads it back.
        tool.transform.GetChild(0).Find("slots/cup_2").GetComponent<Slot>().displayIndex = controller.juiceColorIndex;
        // A 3 s hand hint points from the tool to mousePos.
        WashPageManager.Instance.uiController.ShowHandTip(tool.transform.position, mousePos.position, 3f);
      
    }



    /// <summary>
    /// Tool-finished sequence: the tool is locked and its raycasts are blocked right away. At 1.5 s
    /// a star flies to the tool. At 1.8 s OnComplete is sent, raycasts come back, and the next tool
    /// is unlocked.
    /// </summary>
    void SetToolDone(GameObject t)
    {
        AudioManager.Instance.PlaySoundEffect("UI/shiny");

        CollisionTriggerTool cTool = t.GetComponent<CollisionTriggerTool>();
        if (cTool)
        {
            cTool.SetDragEnable(false);
        }
        Image image = t.GetComponent<Image>();
        if (image)
        {
            image.raycastTarget = false;
        }
        StartCoroutine(DelayCallBack(1.5f, () =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/tool_done");

            // The star prefab is loaded and instantiated on every call. It moves to 0.2 units
            // right of the tool, after a 0.5 s delay, and is destroyed when it arrives.
            Transform StarAnimPrefab = Resources.Load<Transform>("StarAnimImage");
            Transform StarAnimImage = Transform.Instantiate(StarAnimPrefab);
            StarAnimImage.DOMove(t.transform.position + new Vector3(0.2f, 0f, 0), 0.5f).SetDelay(0.5f)
           .OnComplete(() =>
           {
               Object.Destroy(StarAnimImage.gameObject);
           });
        }));

        WashPageManager.Instance.quanpingParticle.Play();
        StartCoroutine(DelayCallBack(1.8f, () =>
        {
            // SendMessage calls OnComplete on any component of t that defines it, and this happens
            // before the completed tools are counted.
            t.SendMessage("OnComplete");

            if (image)
            {
                image.raycastTarget = true;
            }
            // Counts every completed entry in tools, not only the tool just finished. For example,
            // after tools[0] finishes the count is 1, which enables creamTool rather than
            // tools[1].
            int doneCount = 0;
            foreach (UIToolCompleteCheck c in this.tools)
            {
                if (c.Complete) doneCount++;
            }

            print(doneCount);
            if (doneCount == 5)
            {
                StartCoroutine(OnGameDone());
            }
            else if (doneCount == 1)
            {
                creamTool.SetTouchEnable(true);
            }

            else
            {
                // tools[doneCount] is the next tool when tools complete in array order; a count of 2
                // enables tools[2] even if a different tool was finished second.
                var tool = tools[doneCount];
                tool.SetTouchEnable(true);
            }


        }));
    }

    void ShowMagicParticle()
    {
        // Loads the MagicParticle prefab, instantiates it and activates the instance.
        Transform MagicParticlePrefab = Resources.Load<Transform>("MagicParticle");
        Transform MagicParticle = Transform.Instantiate(MagicParticlePrefab);
        MagicParticle.gameObject.SetActive(true);
    }

     /// <summary>
     /// Waits 1 s, hides the first bar, waits 0.5 s more, then reports the level complete to
     /// WashPageManager.
     /// </summary>
     IEnumerator OnGameDone()
     {
         yield return new WaitForSeconds(1f); 

         WashPageManager.Instance.uiController.HideFirstBar();
         yield return new WaitForSeconds(0.5f);
    
        WashPageManager.Instance.SetLevelComplete();
    }
    /// <summary>
    /// Runs callBack after delay seconds; a null callBack just ends the coroutine.
    /// </summary>
    IEnumerator DelayCallBack(float delay,System.Action callBack)
    {
        yield return new WaitForSeconds(delay);
        if (callBack != null) callBack();
    }
}
