/*
 * Hides the assigned object when the scene starts. The two Text fields are set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class XboxMenuHandler : MonoBehaviour {

    public GameObject xboxOneObject;
    public Text gamertag;
    public Text switchProfile;

    int _language;

    void Start () {

        xboxOneObject.SetActive(false);
    }
	
	void Update () {

    }
}
