using DG.Tweening;
using UnityEngine;
/// <summary>
/// 变色瓶的道具
/// </summary>
public class MagicBottleTool : MonoBehaviour
{
    public Transform pourParticle;
    // Use this for initialization
    void Start()
    {
    }

    public void PourTo(Vector3 position)
    {
        pourParticle.gameObject.SetActive(true);
        // The stream widens over 3.5 s while its jump to the target takes 1.7 s, so particles stop
        // well after landing.
        pourParticle.transform.DOScale(new Vector3(2f, 0.8f, 0.8f), 3.5f)
            .OnComplete(() =>
            {
                pourParticle.GetComponent<ParticleSystem>().Stop();
            });
        pourParticle.DOJump(position, 1, 1, 1.7f);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
