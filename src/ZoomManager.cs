/*
 * While a Player-tagged object is inside this 2D trigger, the camera is forced to this zoom value;
 * exiting only clears the flag.
 */
using UnityEngine;

public class ZoomManager : MonoBehaviour {
	public float mandatoryZoomValue = 4f;

	void OnTriggerEnter2D(Collider2D col) {
		if(col.gameObject.CompareTag("Player")) {
			DeadzoneCamera.instance.mandatoryZoom = true;
			DeadzoneCamera.instance.mandatoryZoomValue = mandatoryZoomValue;
		}
	}
	void OnTriggerExit2D(Collider2D col) {
		if(col.gameObject.CompareTag("Player")) {
			DeadzoneCamera.instance.mandatoryZoom = false;
		}
	}
}
