using System.Collections.Generic;
using UnityEngine;

namespace PelriVik
{
    /// <summary>
    /// Base of every page: Start runs Init, then PreLoadComplete, and OnLoadingRemoved once the
    /// page has preloaded and no loading screen is up. Loading tells the page when it has gone; a
    /// page that starts with no loading screen runs OnLoadingRemoved itself.
    /// </summary>
    public class BasePageManager : MonoBehaviour
    {
        // Data handed from one page to the next (levels set "UnlockedMap" for the map).
        public static Dictionary<string, object> sharedData = new Dictionary<string, object>();

        // Cached assets stay for the whole game; loaded ones belong to this page.
        protected static Dictionary<string, Texture2D> cachedTexture2D = new Dictionary<string, Texture2D>();
        protected static Dictionary<string, Sprite> cachedSprite = new Dictionary<string, Sprite>();
        protected Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();
        protected Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
        public Asset[] preLoadTextures;

        bool m_Preloaded;
        bool m_LoadingRemoved;

        protected virtual void Start()
        {
            Init();
            PreLoadComplete();
        }

        protected virtual void Init()
        {
        }

        protected virtual void PreLoadComplete()
        {
            m_Preloaded = true;
            if (Loading.current == null)
            {
                LoadingRemoved();
            }
        }

        /// <summary>
        /// Runs OnLoadingRemoved once, as soon as the page has preloaded and the loading screen is
        /// gone.
        /// </summary>
        public void LoadingRemoved()
        {
            if (!m_Preloaded || m_LoadingRemoved)
            {
                return;
            }
            m_LoadingRemoved = true;
            OnLoadingRemoved();
        }

        protected virtual void OnLoadingRemoved()
        {
        }
    }
}
