/*
 * Caches the child named Arrow and its own Collider2D on Start, and holds an integer and a string
 * that other code can set.
 */
using UnityEngine;

public class HandleTarget3 : MonoBehaviour
{
	[HideInInspector]
	public GameObject arrow;
	[HideInInspector]
	public Collider2D col;
	[HideInInspector]
	public int userInteger;
	[HideInInspector]
	public string userData = string.Empty;
    void Start()
    {
		arrow = transform.Find("Arrow").gameObject;
		col = GetComponent<Collider2D>();
    }
}
