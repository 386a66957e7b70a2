/*
 * Runs the home screen. When loading is removed, a timed intro plays sounds, the logo and armature
 * animations, shows the side buttons, and then scales in the Play button, which becomes clickable
 * only at the end. Play starts loading the story page and shows a fullscreen ad unless ads were
 * removed by purchase. The other buttons confirm a progress reset, open the rate popup or open the
 * privacy URL, and Escape asks before quitting. A preload routine loads the listed assets from
 * Resources or streaming assets into the inherited cached or loaded dictionaries, counting
 * finished assets in loadIndex.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using DevolverDigital.Localization; 

//游戏入口
public class HomePageManager : GamePageManager
{
    //界面元素
    [Space]
    public RawImage btnPrivacy;
    [Space]
    public RawImage btnRateUs;
    [Space]
    public RawImage btnPlay;
    [Space]
    public RawImage btnStore;
    [Space]
    public RawImage btnReset;
    [Space]
    public RawImage btnMore;
    //背景
    public SpriteRenderer bg;

    public string iosPrivacyUrl;
    public string androidPrivacyUrl;
    public  GameObject logo;

    Texture m_logoTex;
    Texture m_cacheStartpageTex = null;

    bool loaded = false;
    int loadIndex;
    public Bone2D.Armature anim;


    //初始化界面
    protected override void Init()
    {
        // Play starts at zero scale with its Button disabled; ShowAnim scales it in and re-enables
        // it, so a tap cannot start the game during the intro.
        btnPlay.transform.localScale = Vector3.zero;
        btnPlay.GetComponent<Button>().enabled = false;
    }

    public void SetAnchorPosOffset(RectTransform rt, Vector2 offset)
    {
        // Adds the offset to the current anchored position, e.g. (100, 50) plus (10, -20) gives
        // (110, 30).
        Vector2 _aPos = rt.anchoredPosition;
        _aPos += offset;
        rt.anchoredPosition = _aPos;
    }

	public void displayTextures(){
		
	}

	protected virtual void PreLoadComplete()
	{
		base.PreLoadComplete();
		displayTextures();
	}

	void preload()
	{
		// Starts one LoadAsset coroutine per entry so the assets load side by side; with no
		// entries, completion runs at once.
		if(preLoadTextures != null && preLoadTextures.Length > 0)
		{
			foreach(var asset in preLoadTextures)
			{
				StartCoroutine(LoadAsset(asset));
			}
		}
		else
		{
			PreLoadComplete();
		}
	}

	IEnumerator LoadAsset(Asset asset)
	{
		// Resources assets are loaded and stored in the cached dictionaries when asset.cache is
		// set, otherwise in the loaded ones, and a path already present is skipped. Assets in any
		// other folder are fetched with WWW from the streaming assets path. Every branch then
		// increments loadIndex.
		if(asset.folder == AssetPath.Resources)
		{
			switch(asset.type)
			{
			case AssetType.Texture2D:
			{
				if(asset.cache)
				{
					if(!cachedTexture2D.ContainsKey(asset.path))
					{
						ResourceRequest rr = Resources.LoadAsync<Texture2D>(asset.path);
						yield return rr;
						if(rr.isDone)
						{
							cachedTexture2D[asset.path] = rr.asset as Texture2D;
						}
						
					}
				}
				else
				{
					if(!loadedTexture2D.ContainsKey(asset.path))
					{
						ResourceRequest rr = Resources.LoadAsync<Texture2D>(asset.path);
						yield return rr;
						if(rr.isDone)
						{
							loadedTexture2D[asset.path] = rr.asset as Texture2D;
						}
						
					}
				}
			}
				break;
			case AssetType.Sprite:
			{
				if(asset.cache)
				{
					if(!cachedSprite.ContainsKey(asset.path))
					{
						ResourceRequest rr = Resources.LoadAsync<Sprite>(asset.path);
						yield return rr;
						if(rr.isDone)
						{
							cachedSprite[asset.path] = rr.asset as Sprite;
						}
						
					}
				}
				else
				{
					if(!loadedSprite.ContainsKey(asset.path))
					{
						ResourceRequest rr = Resources.LoadAsync<Sprite>(asset.path);
						yield return rr;
						if(rr.isDone)
						{
							loadedSprite[asset.path] = rr.asset as Sprite;
						}
						
					}
				}
			}
				break;
			// The ContainsKey check looks at the texture dictionary because a sheet is keyed there
			// by its path. Each sprite is stored under path + "/" + name, e.g. "UI/icons" with
			// sprite "star" gives "UI/icons/star". ss[0] supplies the texture, so the sheet needs
			// at least one sprite.
			case AssetType.Sprites:
			{
				if(asset.cache)
				{
					if(!cachedTexture2D.ContainsKey(asset.path))
					{
						Sprite[] ss = Resources.LoadAll<Sprite>(asset.path);
						for(int i = 0; i < ss.Length; i++)
						{
							cachedSprite[asset.path+"/"+ss[i].name] = ss[i];
						}
						cachedTexture2D[asset.path] = ss[0].texture;
					}
				}
				else
				{
					if(!loadedTexture2D.ContainsKey(asset.path))
					{
						Sprite[] ss = Resources.LoadAll<Sprite>(asset.path);
						for(int i = 0; i < ss.Length; i++)
						{
							loadedSprite[asset.path+"/"+ss[i].name] = ss[i];
						}
						loadedTexture2D[asset.path] = ss[0].texture;
					}
				}
			}
				break;
			}
			loadIndex++;
		}
		else
		{
			// The download is skipped only when a Texture2D or Sprite path is already in the
			// dictionary chosen by asset.cache; any other type keeps needsLoad true.
			bool needsLoad = true;
			if(asset.cache)
			{
				switch(asset.type)
				{
				case AssetType.Texture2D:
				{
					if(cachedTexture2D.ContainsKey(asset.path))
					{
						needsLoad = false;
					}
				}
					break;
				case AssetType.Sprite:
				{
					if(cachedSprite.ContainsKey(asset.path))
					{
						needsLoad = false;
					}
				}
					break;
				}
			}
			else
			{
				switch(asset.type)
				{
				case AssetType.Texture2D:
				{
					if(loadedTexture2D.ContainsKey(asset.path))
					{
						needsLoad = false;
					}
				}
					break;
				case AssetType.Sprite:
				{
					if(loadedSprite.ContainsKey(asset.path))
					{
						needsLoad = false;
					}
				}
					break;
				}
			}
			
			
			if(needsLoad)
			{
				WWW www = new WWW(ResManager.streamingAssetPath+asset.path);
				yield return www;
				// A null or empty error counts as success.
				if(www.error == null || www.error.Length == 0)
				{
					switch(asset.type)
					{
					case AssetType.Texture2D:
					case AssetType.Sprite:
					{
						Texture2D tex = null;
						if(asset.readable)
						{
							tex = www.texture;
						}
						else
						{
							tex = www.textureNonReadable;
						}
						
						// Repeat wrapping is used only for WarpMode.Repeat; every other mode
						// clamps.
						tex.wrapMode = asset.warpMode == WarpMode.Repeat ? TextureWrapMode.Repeat : TextureWrapMode.Clamp;
						tex.filterMode = FilterMode.Bilinear;
						if(asset.cache)
						{
							cachedTexture2D[asset.path] = tex;
						}
						else
						{
							loadedTexture2D[asset.path] = tex;
						}
						
						// The sprite covers the whole texture at 100 pixels per unit, using the
						// asset's pivot and mesh type, and is stored under the same path as its
						// texture.
						if(asset.type == AssetType.Sprite)
						{
							Sprite s = Sprite.Create(tex, new Rect(0,0,tex.width,tex.height),asset.pivot,100.0f,0u, asset.meshType);
							if(asset.cache)
							{
								cachedSprite[asset.path] = s;
							}
							else
							{
								loadedSprite[asset.path] = s;
							}
						}
					}
						break;
					}
				}
				else
				{
					print (www.error);
				}

				// The WWW is disposed whether the request succeeded or failed.
				www.Dispose();
			}
			loadIndex++;
			
		}
		
		
		// Only the coroutine whose increment brings loadIndex to the list length calls
		// displayTextures; the rest wait one frame and end.
		if(loadIndex == preLoadTextures.Length)
		{
			Debug.Log("Complete1");
			displayTextures();
		}
		else
		{
			yield return new WaitForEndOfFrame();
		}
	}

	//关闭loading界面的事件
	protected override void OnLoadingRemoved()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/LV1/fall_into_water", 1f, 2.5f);
		StartCoroutine(ShowAnim());
    }

    /// <summary>
    /// Timeline: 1.5 s, then the logo voice plays and the logo appears; 1 s later the logo armature
    /// plays animation 0; 2.3 s later the main armature switches to animation 10; after two frames
    /// and 2.5 s, the five side buttons show; after 1.5 s, Play scales in over 0.5 s. Play is
    /// usable about 9.3 s after loading is removed.
    /// </summary>
    IEnumerator ShowAnim() {
        yield return new WaitForSeconds(1.5f);
        AudioManager.Instance.PlaySoundEffect("Vo/logo", 1f, 1f);
        logo.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        logo.GetComponentInChildren<Bone2D.Armature>().animIndex = 0;
        yield return new WaitForSeconds(2.3f);

        anim.animIndex = 10;
        AudioManager.Instance.PlaySoundEffect("Sounds/LV1/fall_into_water", 1f, 1.5f);
		AudioManager.Instance.PlaySoundEffect("Sounds/LV1/fall_into_water", 1f, 3f);
		AudioManager.Instance.PlaySoundEffect("Sounds/LV1/fall_into_water", 1f, 6.5f);
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(2.5f);
        btnPrivacy.GetComponent<UIEffect>().show();
        btnReset.GetComponent<UIEffect>().show();
		btnRateUs.GetComponent<UIEffect>().show();
        btnStore.GetComponent<UIEffect>().show();
        btnMore.GetComponent<UIEffect>().show();
        yield return new WaitForSeconds(1.5f);
        // Waiting for the tween to finish means the Button is enabled only once Play is at full
        // size.
        yield return btnPlay.transform.DOScale(Vector3.one * 1f, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        btnPlay.GetComponent<Button>().enabled = true;
        // A loop count of -1 with Yoyo makes Play pulse between 1 and 1.1 indefinitely.
        btnPlay.transform.DOScale(Vector3.one * 1.1f, 0.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    //点击play按钮事件
    public void OnClickPlay()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Home/play", 1f, 0f);
        btnPlay.GetComponentInChildren<ParticleSystem>().Play();
        Loading.Create("StoryPage" , 1.2f);
        // The home rain music and water sounds are stopped while the story page loads.
        AudioManager.Instance.StopMusicByPath("Sounds/LV1/raining");
        AudioManager.Instance.StopSoundEffect("Sounds/LV1/fall_into_water");
        if (!PluginManager.Instance.IsAdRemovedByIAP)
        {
            AdsManager.Instance.ShowAds(AdType.FullscreenAd);
        }
    }

    //点击重置按钮事件
    public void OnClickReset() {
        ConfirmPopUpController _popup = ConfirmPopUpController.CreateAlert();
        _popup.txtInfo.fontSize += 5;
        _popup.Show("Reset all progress?", (confirmed)=>{
            if(confirmed) {
                // Progress is reset only if the player confirms.
                UnlockManager.instance.ResetMapLevel();
            }
        });
    }

    //点击评论按钮事件
    public void OnClickRateus()
    {
        BasePopUp.Show<RateUsPopUp>("RateUsPopUp", null);
    }

    /// <summary>
    /// 隐私政策
    /// </summary>
    public void OnClickPrivacy() {
        // The iOS URL is used on the iPhone player, and the Android URL on every other platform.
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? iosPrivacyUrl : androidPrivacyUrl);
    }

    //退出界面时
    void OnDisable()
    {
    }

    void Update()
    {
		// The quit prompt opens only when no loading screen and no confirm popup exist, so
		// repeated Escape presses don't stack dialogs.
		if(Loading.current==null && Input.GetKeyDown(KeyCode.Escape) && ConfirmPopUpController.instance == null)
		{
            ConfirmPopUpController alert = ConfirmPopUpController.CreateAlert();
            alert.Show("Are you sure you want to quit this game?", (result) =>
            {
                if (result)
                {
                    PluginManager.Instance.QuitGame();//退出游戏
                }
            });
        }
    }
}
