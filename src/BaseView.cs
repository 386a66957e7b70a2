using System;
using UnityEngine;

/// <summary>
/// Base of the level game views. A view has nothing of its own to preload, so StartPreLoad
/// completes at once.
/// </summary>
public class BaseView : MonoBehaviour
{
    public event Action OnPreloaded;
    [HideInInspector]
    public bool isPreloaded;

    public void StartPreLoad()
    {
        PreLoadComplete();
    }

    protected virtual void PreLoadComplete()
    {
        isPreloaded = true;
        if (OnPreloaded != null)
        {
            OnPreloaded();
        }
    }
}
