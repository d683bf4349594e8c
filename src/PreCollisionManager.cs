using UnityEngine;

/// <summary>
/// Start, Update and the trigger callback have empty bodies.
/// </summary>
public class PreCollisionManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerEnter2D(Collider2D col)
    {
    }
}
