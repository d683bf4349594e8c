/*
 * Makes a Light pulse with two music bands: each frame its intensity eases toward a target scaled
 * from the summed bands, then is clamped between the starting intensity and 1.2 times it.
 */
using UnityEngine;

public class LightChangesFromAudio : MonoBehaviour {

	private Light _light;

	private float minIntensity, maxIntensity;
	private float initialIntensity;
	private float intensity;

	void Start() {
		_light = GetComponent<Light>();

		intensity = _light.intensity;
		initialIntensity = _light.intensity;
		minIntensity = initialIntensity * 0.9f;
		maxIntensity = initialIntensity * 1.2f;
	}

	void Update() {
		intensity = Mathf.Lerp(
			intensity,
			(MusicManager.instance._bandBuffer[1] + MusicManager.instance._bandBuffer[2]) * 20 * (maxIntensity - minIntensity) + minIntensity,
			10 * Time.deltaTime
		);
		// With a starting intensity of 1, bands summing to 0.01 give a target of 0.96, which the
		// clamp raises to 1, so quiet music holds the starting level.
		intensity = Mathf.Clamp(
			value: intensity,
			min: initialIntensity,
			max: maxIntensity
		);

		_light.intensity = intensity;
	}
}
