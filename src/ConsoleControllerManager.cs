/*
 * Polls the first Rewired player each frame and publishes its sticks and sixteen buttons into the
 * static Gamepad class as edge states. One instance survives scene loads, and duplicates destroy
 * themselves. Start enables the player's maps and allocates the arrays that Update fills. Update
 * compares this frame's buttons with the last frame's to choose JustPressed, Pressed, JustReleased
 * or None. Vibration requests pass to every joystick that supports vibration.
 */
using UnityEngine;

public class ConsoleControllerManager : MonoBehaviour {

	private int buttonCount = 16;
	private int axisCount = 4;
	private float[] axisValues;
	/// <summary>
	/// This frame's readings, while buttons holds last frame's; Update compares the two.
	/// </summary>
	private bool[] newbuttons;
	private bool[] buttons;

	private Rewired.Player playerControls;
    public bool callAppletAuto = true;
    public static ConsoleControllerManager instance;

	private void InitializeRewired() {
		playerControls = Rewired.ReInput.players.GetPlayer(0);
		foreach(Rewired.ControllerMap map in playerControls.controllers.maps.GetAllMapsInCategory("Player1")) {
			map.enabled = true;
		}
	}

	private void UpdateRewired() {
		// With no joystick attached nothing is read, so the arrays keep their last values and
		// Update keeps publishing them.
		if(playerControls.controllers.joystickCount <= 0) {
			return;
		}

		axisValues[0] = playerControls.GetAxis("MoveHorizontal");
		axisValues[1] = playerControls.GetAxis("MoveVertical");
		axisValues[2] = playerControls.GetAxis("AxisRight_H");
		axisValues[3] = playerControls.GetAxis("AxisRight_V");

		// Slot order matches the Gamepad.Buttons enum, A at 0 through R3 at 15, so Gamepad's named
		// getters read the right entry.
		newbuttons[0] = playerControls.GetButton("A");
		newbuttons[1] = playerControls.GetButton("B");
		newbuttons[2] = playerControls.GetButton("X");
		newbuttons[3] = playerControls.GetButton("Y");
		newbuttons[4] = playerControls.GetButton("L1");
		newbuttons[5] = playerControls.GetButton("R1");
		newbuttons[6] = playerControls.GetButton("L2");
		newbuttons[7] = playerControls.GetButton("R2");
		newbuttons[8]  = playerControls.GetButton("Start");
		newbuttons[9]  = playerControls.GetButton("Select");
		newbuttons[10] = playerControls.GetButton("Up");
		newbuttons[11] = playerControls.GetButton("Down");
		newbuttons[12] = playerControls.GetButton("Left");
		newbuttons[13] = playerControls.GetButton("Right");
		newbuttons[14] = playerControls.GetButton("L3");
		newbuttons[15] = playerControls.GetButton("R3");
	}

	public int JoystickCount() {
		return playerControls.controllers.joystickCount;
	}

	public void VibrateRewired(float leftVibration, float rightVibration, float leftMotorDuration, float rightMotorDuration) {
		foreach(Rewired.Joystick joystick in playerControls.controllers.Joysticks) {
			// Joysticks without vibration support are skipped, so the call does nothing if none
			// support it.
			if(!joystick.supportsVibration) {
				continue;
			}
			joystick.SetVibration(leftVibration, rightVibration, leftMotorDuration, rightMotorDuration);
		}
	}

	void Awake(){
		// The first instance is kept and persists across scene loads; any later one destroys its
		// whole GameObject.
		if(instance == null){
			instance = this;
			DontDestroyOnLoad(this);
		}else{
			Debug.LogError("An instance of ConsoleControllerManager already exists!!");
			Destroy(this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		InitializeRewired();

		axisValues = new float[axisCount];
		buttons = new bool[buttonCount];
		newbuttons = new bool[buttonCount];
		for(int i = 0; i < axisValues.Length; i++) axisValues[i] = 0;
		for(int i = 0; i < buttons.Length; i++) newbuttons[i] = buttons[i] = false;
	}
	
	void Update () {
		UpdateRewired();

		// The previous stick position is saved before it is overwritten, so Gamepad's AxisJust
		// methods can compare the two frames.
		Gamepad.LeftStickPrev = Gamepad.LeftStick;
		Gamepad.LeftStick = new Vector2(axisValues[0],axisValues[1]);
		Gamepad.RightStick = new Vector2(axisValues[2],axisValues[3]);
		
		for (int i = 0; i < buttonCount; i++)
		{

			// Example: a button that was up last frame and is down now becomes JustPressed. If it
			// is still down next frame it becomes Pressed, and on the frame it is let go it
			// becomes JustReleased.
			if (!buttons[i] && newbuttons[i])
			{
				Gamepad.buttons[i] = Gamepad.ButtonMode.JustPressed;
			}

			if (buttons[i] && newbuttons[i])
			{
				Gamepad.buttons[i] = Gamepad.ButtonMode.Pressed;
			}

			if (buttons[i] && !newbuttons[i])
			{
				Gamepad.buttons[i] = Gamepad.ButtonMode.JustReleased;
			}

			if (!buttons[i] && !newbuttons[i])
			{
				Gamepad.buttons[i] = Gamepad.ButtonMode.None;
			}

			// Storing this frame's value is what turns the next frame's comparison into an edge
			// test.
			if(buttons[i] != newbuttons[i])
			{
				buttons[i] = newbuttons[i];

			}
		}
	}

	public void Vibration(float leftVibration,float rightVibration,float leftMotorDuration,float rightMotorDuration)
	{
		VibrateRewired(leftVibration,rightVibration,leftMotorDuration,rightMotorDuration);
	}
}
