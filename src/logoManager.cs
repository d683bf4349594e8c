/*
 * Plays a splash sequence. IlogosDisplay fades each child Image in, holds it and fades it out in
 * turn, while Update counts down a separate timer and loads nextScene when it runs out. Start also
 * resets the time scale and saves the slot's comingfrom value as Nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class logoManager : MonoBehaviour {
	private float _waitTime;

	public string nextScene = "Menu";
	public float animTime = 0.5f;
	public float displayTime = 3f;
	public float startWaitTime = 0.5f;

	void Start() {
		StartCoroutine("IlogosDisplay");
		// Two children with the default values give 2*(3 + 2*0.5) + 2*0.5 = 9 seconds, and
		// children without an Image still add their share.
		_waitTime = transform.childCount *
					(displayTime + 2 * animTime) +
					2 * startWaitTime;

		// Scaled time is reset to 1 so the waits and Time.deltaTime in the sequence advance.
		Time.timeScale = 1f;


		SaveManager.instance.saveState.comingfrom = (int)PanelLogic.Nothing;
		SaveManager.instance.save(false);
	}

	void Update() {
		// The load runs once, when the timer first drops below zero, and a total of exactly zero
		// never starts the countdown.
		if (_waitTime > 0) {
			_waitTime -= Time.deltaTime;

			if (_waitTime < 0) {
				JumpTo();
			}
		}
	}

	IEnumerator IlogosDisplay() {
		// All logos are hidden first so none shows during the initial wait.
		for (int i = 0; i < transform.childCount; i++) {
			Image logo = transform.GetChild(i).GetComponent<Image>();
			if (logo) {
				logo.color = Color.clear;
			}
		}

		yield return new WaitForSeconds(startWaitTime);

		for (int i = 0; i < transform.childCount; i++) {
			Image logo = transform.GetChild(i).GetComponent<Image>();
			if (logo) {
				logo.color = new Color(1f, 1f, 1f, 0f);

				float dTime = 0;
				float percent;

				while (dTime < animTime) {
					percent = Mathf.Clamp01(dTime / animTime);
					logo.color = new Color(1f, 1f, 1f, percent);

					yield return null;

					dTime += Time.deltaTime;
				}

				logo.color = Color.white;

				yield return new WaitForSeconds(displayTime);

				dTime = 0;

				while (dTime < animTime) {
					percent = Mathf.Clamp01(dTime / animTime);
					logo.color = new Color(1f, 1f, 1f, 1f - percent);

					yield return null;

					dTime += Time.deltaTime;
				}

				logo.color = new Color(1f, 1f, 1f, 0f);
			}
		}
	}

	private void JumpTo() {
		Debug.Log("Going to " + nextScene);

		SceneLoader.instance.loadScene(nextScene, true);
	}
}
