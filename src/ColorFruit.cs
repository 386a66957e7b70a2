/*
 * Tags a fruit with its juice colour; enum order serves as index.
 */
using UnityEngine;

public class ColorFruit : MonoBehaviour {

	public enum FruitJuiceColor{
		Yellow,
		Red,
		Green,
		Purple,
	}

	public FruitJuiceColor juiceColor;

	// Use this for initialization
	void Start () {
	}

}
