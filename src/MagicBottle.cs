/*
 * Keeps every slot of a bottle on the same display index, in the editor too. A changed
 * displayIndex is pushed to each slot's DisplayGameObjects or bone Slot, and the object is renamed
 * to match.
 */
using Bone2D;
using UnityEngine;
[ExecuteInEditMode]
public class MagicBottle : MonoBehaviour
{
    public int displayIndex;
    /// <summary>
    /// Last applied index. It starts at 0, so an initial displayIndex of 0 is never pushed.
    /// </summary>
    private int _diplayIndex;

    public Transform[] slots;
    public bool startChange;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (_diplayIndex != displayIndex)
        {
            _diplayIndex = displayIndex;
            // The name is one-based: index 2 gives MagicBottle3.
            gameObject.name = "MagicBottle" + (displayIndex + 1);
            ChangeSlotsDisplay(displayIndex);
        }
    }

    private void ChangeSlotsDisplay(int index)
    {
        foreach (var slot in slots)
        {
            var displayController = slot.GetComponent<DisplayGameObjects>();
            if (displayController != null)
            {
                displayController.displayIndex = index;
            }
            else
            {
                var boneSlot = slot.GetComponent<Slot>();
                boneSlot.displayIndex = index;
            }
        }
    }
}
