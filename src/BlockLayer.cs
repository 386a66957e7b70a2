using UnityEngine;

/// <summary>
/// The layer that blocks input while something plays. Only one is up at a time.
/// </summary>
public static class BlockLayer
{
    static GameObject current;

    public static void Show(string prefab)
    {
        if (current != null)
        {
            return;
        }
        current = Object.Instantiate(Resources.Load<GameObject>(prefab));
    }

    /// <summary>
    /// Takes the layer down after delay; with none up it does nothing.
    /// </summary>
    public static void Remove(float delay = 0)
    {
        if (current == null)
        {
            return;
        }
        Object.Destroy(current, delay);
        current = null;
    }
}
