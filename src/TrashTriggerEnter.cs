/*
 * Catches trash objects tagged Level1TrashObj entering this trigger and flies each into the child
 * "Obj" before destroying it. Before caughtCount reaches 10, each catch re-arms the trash
 * colliders, resets the tool animation and plays a random praise voice. The count is checked again
 * after the first branch increments it, so the tenth catch also runs the second branch. That
 * branch returns the dragged tool and calls tool2Over a second after the jump.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrashTriggerEnter : MonoBehaviour
{
    public GameObject toolClip;
    public GameObject trashParent;
    /// <summary>
    /// Only the first branch increments it, so it stays at 10 once reached.
    /// </summary>
    int caughtCount;
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Level1TrashObj"&&caughtCount!=10)
        {
            for (int i = 0; i < trashParent.transform.childCount; i++)
            {
                // Re-enables every trash collider, then disables only the caught one so it cannot
                // be caught again during its 0.5 s jump.
                trashParent.transform.GetChild(i).GetComponent<CircleCollider2D>().enabled = true;
            }
            collision.GetComponent<CircleCollider2D>().enabled = false;
            toolClip.transform.GetComponentInChildren<Bone2D.Armature>().animIndex = 0;
            caughtCount++;
            GamePageManager.gamePageInstance.SetSounds(new string[] { "Vo/f_perfect", "Vo/f_good", "Vo/f_great" });
            GamePageManager.gamePageInstance.PlayRandomSound();
            collision.transform.DORotate(new Vector3(0, 0, -360), 0.5f, RotateMode.Fast);
            collision.transform.DOScale(new Vector3(0.9f, 0.9f, 1f), 0.5f);
            AudioManager.Instance.PlaySoundEffect("UI/fly",1,0);
            // One jump of height 1 lasting 0.5 s; the object is destroyed when it lands.
            collision.transform.DOJump(transform.Find("Obj").transform.position, 1, 1, 0.5f).OnComplete(() =>
            {
                toolClip.GetComponent<Image>().raycastTarget =true;
                Destroy(collision.gameObject);
            });

          }
        if (collision.tag=="Level1TrashObj"&&caughtCount==10)
        {
            collision.transform.DORotate(new Vector3(0, 0, -360), 0.5f, RotateMode.Fast);
            collision.transform.DOScale(new Vector3(0.9f, 0.9f, 1f), 0.5f);
            AudioManager.Instance.PlaySoundEffect("UI/fly",1,0);
            collision.transform.DOJump(transform.Find("Obj").transform.position, 1, 1, 0.5f).OnComplete(() =>
            {
                // Sends the dragged tool back before the level ends.
                toolClip.GetComponent<CollisionTriggerTool>().drager.BackPosition();
                toolClip.GetComponent<Image>().raycastTarget = true;
                Destroy(collision.gameObject);
                StartCoroutine(Over());
            });
        }
    }
    IEnumerator Over()
    {
        // Waits one second after the last trash is destroyed before telling the game view that
        // this tool is finished.
        yield return new WaitForSeconds(1f);
        SwimPageManager.Instance.gameViewController.tool2Over();

    }
}
