using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PelriVik
{
    /// <summary>
    /// The loading screen: kept across the scene change, it loads the next scene, then removes
    /// itself and lets the new page run OnLoadingRemoved.
    /// </summary>
    public class Loading : MonoBehaviour
    {
        public static Loading current;

        public bool isLaunchLoading;
        // Extra wait before the scene loads; callers may set it right after Create.
        public float nextDelay;

        /// <summary>
        /// Shows the loading screen and loads scene after delay (plus nextDelay). While one is up,
        /// a second call returns it and loads nothing else.
        /// </summary>
        public static Loading Create(string scene, float delay = 0)
        {
            if (current != null)
            {
                return current;
            }
            GameObject go = Instantiate(Resources.Load<GameObject>("Loading"));
            DontDestroyOnLoad(go);
            current = go.GetComponent<Loading>();
            current.StartCoroutine(current.Load(scene, delay));
            return current;
        }

        IEnumerator Load(string scene, float delay)
        {
            yield return new WaitForSeconds(delay);
            // Read after the first wait, so a nextDelay set after Create counts.
            yield return new WaitForSeconds(nextDelay);
            SceneManager.LoadScene(scene);
            // The scene loads at the end of this frame; its page starts in the next one.
            yield return null;
            Remove();
        }

        void Remove()
        {
            current = null;
            Destroy(gameObject);
            if (GamePageManager.gamePageInstance != null)
            {
                GamePageManager.gamePageInstance.LoadingRemoved();
            }
        }
    }
}
