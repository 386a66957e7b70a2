/*
 * Runs at startup. It caps the frame rate at 60, turns off multitouch, and fills UnlockManager's
 * purchase product ids for the store in use. It then applies the saved audio volume and starts
 * loading the home page. The iOS ids are assigned and UnlockManager.Init runs before the Android
 * check, so on Android the store ids replace them after Init.
 */
using UnityEngine;
using System.Collections;

public class LaunchPageManager : MonoBehaviour
{

    [Header("ios iap id")]
    public string ios_full_version = string.Empty;//完整版
    public string ios_all_content = string.Empty;//全部内容
    public string ios_all_level = string.Empty;//全部关卡
    public string ios_no_ads = string.Empty;//去除广告

    [Header("google play iap id")]
    public string gp_full_version = string.Empty;//完整版
    public string gp_all_content = string.Empty;//全部内容
    public string gp_all_level = string.Empty;//全部关卡
    public string gp_no_ads = string.Empty;//去除广告

    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;//完整版
    public string amazon_all_content = string.Empty;//全部内容
    public string amazon_all_level = string.Empty;//全部关卡
    public string amazon_no_ads = string.Empty;//去除广告

    [Header("Other")]
	[Range(0.1f, 1)]
	public float bgVolume = 1;

    IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;
        UnlockManager.full_version = ios_full_version.Trim();
        UnlockManager.all_content = ios_all_content.Trim();
        UnlockManager.all_level = ios_all_level.Trim();
        UnlockManager.no_ads = ios_no_ads.Trim();
        UnlockManager.instance.Init();
        if (Application.platform == RuntimePlatform.Android)
        {
            // Platform code 32 from the Android IAP manager selects the Google Play ids; any other
            // code selects the Amazon ids.
            int code = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
            if (code == 32)
            {
                UnlockManager.full_version = gp_full_version.Trim();
                UnlockManager.all_content = gp_all_content.Trim();
                UnlockManager.all_level = gp_all_level.Trim();
                UnlockManager.no_ads = gp_no_ads.Trim();
            }
            else
            {
                UnlockManager.full_version = amazon_full_version.Trim();
                UnlockManager.all_content = amazon_all_content.Trim();
                UnlockManager.all_level = amazon_all_level.Trim();
                UnlockManager.no_ads = amazon_no_ads.Trim();
            }
        }
		
        // Waits 0.12 s before touching audio and loading.
        yield return new WaitForSeconds(0.12f);
        // The saved "audio" int (1 when nothing is saved) sets the global listener volume, so 0
        // mutes all sound.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        AudioManager.Instance.bgMusicVolume = bgVolume;
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
        }
		
		//加载主界面---->
		Loading loading = Loading.Create("HomePage", 0);
		// The home page load is flagged as the launch loading, with nextDelay set to 2 s.
		loading.isLaunchLoading = true;
		loading.nextDelay = 2f;
    }
}
