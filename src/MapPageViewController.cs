using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The map's level buttons, level 1 first: the levels up to the saved map level are open, the
/// rest show their lock. A level just opened by the page before keeps its lock until ShowAnim.
/// </summary>
public class MapPageViewController : MonoBehaviour
{
    public RectTransform[] levelButtons;
    public GameObject[] levelLocks;
    public string[] levelScenes;

    public void Init()
    {
        int unlocked = UnlockManager.instance.GetUnlockMapLevel();
        int opening = OpeningLevel();
        for (int i = 0; i < levelButtons.Length; i++)
        {
            int level = i + 1;
            levelButtons[i].gameObject.SetActive(true);
            levelLocks[i].SetActive(level > unlocked || level == opening);
        }
    }

    /// <summary>
    /// Plays the unlock of the level a finished level has just opened, then forgets it.
    /// </summary>
    public IEnumerator ShowAnim()
    {
        int level = OpeningLevel();
        if (level == 0)
        {
            yield break;
        }
        BasePageManager.sharedData.Remove("UnlockedMap");
        GameObject levelLock = levelLocks[level - 1];
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        yield return levelLock.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack).WaitForCompletion();
        levelLock.SetActive(false);
        levelLock.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Opens the level's scene (level counts from 1); a locked level does nothing.
    /// </summary>
    public void OnClickLevel(int level)
    {
        if (level > UnlockManager.instance.GetUnlockMapLevel())
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Loading.Create(levelScenes[level - 1]);
    }

    int OpeningLevel()
    {
        object level;
        if (BasePageManager.sharedData.TryGetValue("UnlockedMap", out level))
        {
            return (int)level;
        }
        return 0;
    }
}
