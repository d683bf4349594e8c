/*
 * Scales the requested left and right rumble strengths by the saved vibration level, then sends
 * them with their durations to Gamepad once Rewired is ready.
 */
using UnityEngine;
using Rewired;

public class VibrationManager : MonoBehaviour {
	
	public static VibrationManager instance;

	void Awake() {
		instance = this;
	}

	public void vibration(float leftVibration, float rightVibration, float leftTime = 0.7f, float rightTime = 0.7f) {
		leftVibration *= SaveManager.instance.saveState.vibrationLevel;
		rightVibration *= SaveManager.instance.saveState.vibrationLevel;

		if(ReInput.isReady) Gamepad.Vibration(leftVibration, rightVibration, leftTime, rightTime);
	}
}
