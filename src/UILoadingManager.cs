/*
 * Fades a full-screen image from opaque to clear when the scene starts. Start hides the progress
 * and loading images, shows the fade image and starts the fade coroutine, and Awake stores the
 * static instance that other scripts use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILoadingManager : MonoBehaviour
{
	public static UILoadingManager instance;

	public Image fadeImage;
	public Image loadingImage;
	public Image progressImage;
	public GameObject loadingText;
	public GameObject loadingAnim;

	public Sprite[] loadingAnimationImages;

	public float animTime = 0.3f;

	void Awake() {
		instance = this;
	}

	// Start is called before the first frame update
	void Start()
	{
		progressImage.gameObject.SetActive(false);
		loadingImage.gameObject.SetActive(false);
		fadeImage.gameObject.SetActive(true);
		if(SaveManager.instance != null && SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].levelName != String.Empty) {
			fadeImage.canvasRenderer.SetAlpha(1f);
		}
		StartCoroutine("IfadeIn");
	}

	// Update is called once per frame
	void Update()
	{
	
	}

	IEnumerator IfadeIn() {
		float dTime = 0f;
		UILoadingManager.instance.fadeImage.canvasRenderer.SetAlpha(1f);
		// Waiting one frame lets the scene's first frame draw under the fully opaque image before
		// the fade begins.
		yield return null;
		while(dTime<animTime) {
			// Alpha falls linearly with unscaled time, so a paused time scale does not stall it;
			// with animTime 0.3 and 0.15 s elapsed, alpha is 0.5.
			float percent = dTime / animTime;
			percent = Mathf.Clamp01(1f - percent);
			fadeImage.canvasRenderer.SetAlpha(percent);
			yield return null;
			dTime += Time.unscaledDeltaTime;
		}
		fadeImage.canvasRenderer.SetAlpha(0f);
	}
}
