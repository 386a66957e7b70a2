/*
 * Turns an arrow object on and off, and destroys that arrow whenever this component is disabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HandleTarget : MonoBehaviour
{
    public GameObject arrow;

    void Start()
    {
        
    }

    void ShowArrow()
    {
        this.arrow.SetActive(true);
    }

    void HideArrow()
    {
        this.arrow.SetActive(false);
    }

	void OnDisable () {
		Destroy(this.arrow);
	}

    void Update()
    {
        
    }

}
