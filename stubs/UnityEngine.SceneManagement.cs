// Stand-in for the Unity engine (UnityEngine.SceneManagement): plain replacement so the game's scripts run on this machine.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name => sceneName;
    }

    public static class SceneManager
    {
        static Scene active;
        static bool loading;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            // Outside a frame and outside a load, the scene is swapped at once here, whereas Unity
            // always finishes a load in a later frame.
            if (Engine.InFrame || loading)
            {
                Engine.pendingScene = sceneName;
            }
            else
            {
                LoadNow(sceneName);
            }
        }

        internal static void LoadNow(string sceneName)
        {
            loading = true;
            Engine.UnloadScene();
            active = new Scene(sceneName);
            Debug.Log("scene: " + sceneName);
            bool was = Engine.building;
            Engine.building = true;
            try
            {
                sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            }
            finally
            {
                Engine.building = was;
            }
            try
            {
                Engine.Sync();
            }
            finally
            {
                loading = false;
            }
        }

        internal static void Clear()
        {
            sceneLoaded = null;
            active = default(Scene);
            loading = false;
        }
    }
}
