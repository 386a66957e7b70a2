/*
 * Lets a GameObject get its index in its parent by delegating to DisplayGameObjects.
 */
using UnityEngine;

public static class GameObjectExtension
{
    public static int GetIndexInParent(this GameObject go)
    {
        return DisplayGameObjects.GetIndexInParent(go);
    }
}
