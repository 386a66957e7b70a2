using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Leaves foam at the tool's trigger point while it hovers a target (one blob every FoamInterval
/// seconds). Once every target has FoamPerTarget blobs, onAllFoamed is raised.
/// </summary>
public class FoamCleanTool : MonoBehaviour
{
    private const float FoamInterval = 0.1f;
    private const int FoamPerTarget = 5;

    public GameObject foamPrefab;
    /// <summary>
    /// Where the foam goes; tools that share it clear each other's foam.
    /// </summary>
    public Transform foamContainer;
    public UnityEvent onAllFoamed = new UnityEvent();

    private CollisionTriggerTool _tool;
    private readonly Dictionary<Collider2D, int> _foamCounts = new Dictionary<Collider2D, int>();
    private float _nextFoamTime;
    private bool _allFoamed;

    void Start()
    {
        _tool = GetComponent<CollisionTriggerTool>();
        _tool.onHover.AddListener(OnHover);
    }

    private void OnHover(CollisionTriggerTool tool)
    {
        // The view's hover handler may have just removed the target.
        Collider2D target = tool.currentCollider;
        if (target == null || Time.time < _nextFoamTime)
        {
            return;
        }
        _nextFoamTime = Time.time + FoamInterval;
        MakeFoam(tool.drager.triggerPos.position);
        int count;
        _foamCounts.TryGetValue(target, out count);
        _foamCounts[target] = count + 1;
        if (!_allFoamed && AllTargetsFoamed())
        {
            _allFoamed = true;
            onAllFoamed.Invoke();
        }
    }

    private void MakeFoam(Vector3 position)
    {
        GameObject foam = Instantiate(foamPrefab, foamContainer);
        foam.transform.position = position;
        foam.SetActive(true);
    }

    private bool AllTargetsFoamed()
    {
        foreach (Collider2D target in _tool.targets)
        {
            int count;
            if (!_foamCounts.TryGetValue(target, out count) || count < FoamPerTarget)
            {
                return false;
            }
        }
        return true;
    }

    public void RemoveAllFoam()
    {
        foreach (Transform foam in foamContainer)
        {
            Destroy(foam.gameObject);
        }
    }
}
