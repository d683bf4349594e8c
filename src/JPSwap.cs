/*
 * Exposes one sprite field, jpSprite, for assignment in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class JPSwap : MonoBehaviour {

	public Sprite jpSprite;

	void Awake () {

	}

}
