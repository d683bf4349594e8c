using UnityEngine;

public class DeactivateAtStart : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Awake hides the object before any Start runs in the scene.
		gameObject.SetActive(false);
	}
}
