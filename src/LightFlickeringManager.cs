/*
 * Makes a sprite flicker: each frame its uniform scale and its colour blend factor take a random
 * step of up to flickeringValue per second, with scale clamped to minRange..maxRange and the blend
 * to 0..1.
 */
using UnityEngine;

public class LightFlickeringManager : MonoBehaviour
{
	public float minRange = 9f;
	public float maxRange = 11f;
	public float flickeringValue = 2f;
	private float range;

	public Color minColor = Color.white;
	public Color maxColor = Color.white;
	private float colorRange;

	private SpriteRenderer sr;

	void Start() {
		sr = GetComponent<SpriteRenderer>();
		// The scale walk starts from the current x scale, and the first clamp snaps it into range
		// if it starts outside.
		range = transform.localScale.x;
		colorRange = 0.5f;
	}

	void Update() {
		range += Random.Range(-flickeringValue, flickeringValue) * Time.deltaTime;
		colorRange += Random.Range(-flickeringValue, flickeringValue) * Time.deltaTime;
		range = Mathf.Clamp(value: range, min: minRange, max: maxRange);
		colorRange = Mathf.Clamp01(value: colorRange);

		sr.color = Color.Lerp(minColor, maxColor, colorRange);
		transform.localScale = new Vector3(range, range, 1f);
	}
}
