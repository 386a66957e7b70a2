/*
 * Plays a pump animation when the sprite is pressed and blocks further presses until it ends, then
 * returns to the idle animation, re-enables touches and fires OnInflatorWorkDone.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class Inflator : MonoBehaviour
{
    public UnityEvent OnInflatorWorkDone=new UnityEvent();
    private Bone2D.Armature mainArmature;
    private SpriteTouch spriteTouch;
    /// <summary>
    /// Must be true for a press to pump; it is also cleared while an animation plays.
    /// </summary>
    public bool touchEnable;

    void Start()
    {
        mainArmature = this.GetComponent<Bone2D.Armature>();
        spriteTouch = GetComponent<SpriteTouch>();
        spriteTouch.onDown.AddListener(OnTouch);
    }

    void OnTouch()
    {
        if (!touchEnable)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/LV2/pump", 1f, 0);
        touchEnable = false;
        mainArmature.PlayAnimationByIndex(1, () =>
        {
            mainArmature.PlayAnimationByIndex(0);
            touchEnable = true;
            InflatorWorkDone();
        });
    }

    private void InflatorWorkDone()
    {
        OnInflatorWorkDone.Invoke();
    }
}
