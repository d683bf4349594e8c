/*
 * Holds controller state shared by the whole game as static members. ConsoleControllerManager
 * writes the button modes and stick vectors each frame, and the rest of the code reads them. The
 * named getters index the buttons array by the Buttons enum. The axis helpers turn the left stick
 * and d-pad into -1, 0 or 1, and detect the stick crossing half deflection between frames.
 * DetectEnterButton picks the confirm and cancel buttons, and Vibration forwards to the manager's
 * singleton.
 */
using UnityEngine;



public class Gamepad {

	/// <summary>
	/// JustPressed and JustReleased last one frame, while Pressed and None persist as long as the
	/// button stays held or up.
	/// </summary>
	public enum ButtonMode
	{
		None,
		JustPressed,
		Pressed,
		JustReleased
	}

	public enum Buttons
	{
		A,
		B,
		X,
		Y,
		L1,
		R1,
		L2,
		R2,
		Start,
		Select,
		Up,
		Down,
		Left,
		Right,
		L3,
		R3,
	}

	/// <summary>
	/// Indexed by (int)Buttons, so its length must match the enum's 16 members.
	/// </summary>
	public static ButtonMode[] buttons = new ButtonMode[16];
	public static Vector2 LeftStick {
		get;
		set;
	}
	public static Vector2 LeftStickPrev {
		get;
		set;
	}
	public static Vector2 RightStick {
		get;
		set;
	}

	public static ButtonMode A{get{return buttons[(int)Buttons.A];}}
	public static ButtonMode B{get{return buttons[(int)Buttons.B];}}
	public static ButtonMode X{get{return buttons[(int)Buttons.X];}}		
	public static ButtonMode Y{get{return buttons[(int)Buttons.Y];}}
	public static ButtonMode L1{get{return buttons[(int)Buttons.L1];}}
	public static ButtonMode R1{get{return buttons[(int)Buttons.R1];}}
	public static ButtonMode L2{get{return buttons[(int)Buttons.L2];}}
	public static ButtonMode R2{get{return buttons[(int)Buttons.R2];}}
	public static ButtonMode Start{get{return buttons[(int)Buttons.Start];}}
	public static ButtonMode Select{get{return buttons[(int)Buttons.Select];}}
	public static ButtonMode Up{get{return buttons[(int)Buttons.Up];}}
	public static ButtonMode Down{get{return buttons[(int)Buttons.Down];}}
	public static ButtonMode Left{get{return buttons[(int)Buttons.Left];}}
	public static ButtonMode Right{get{return buttons[(int)Buttons.Right];}}

	public static ButtonMode confirmButton{
		get{
			bool circleButton = DetectEnterButton.useCircleButton();
			return circleButton?B:A;
		}
	}
	public static ButtonMode cancelButton{
		get{
			bool circleButton = DetectEnterButton.useCircleButton();
			return circleButton?A:B;
		}
	}

	/// <summary>
	/// Leaves the sticks as they are; the manager's next Update writes all sixteen modes again.
	/// </summary>
	public static void Reset() {
		for(int i = 0; i < buttons.Length; i++) {
			buttons[i] = ButtonMode.None;
		}
	}

	public static float GetAxisRawHorizontal()
	{
		// Radial dead zone: a stick deflected less than 0.3 counts as centred, and the rest of the
		// range is rescaled to 0..1. Example: x = 0.7 gives (0.7 - 0.3) / 0.7 ≈ 0.57, which passes
		// 0.5 and returns 1, while x = 0.6 gives ≈ 0.43 and returns 0.
		float joystickDeadZone = 0.3f;
		Vector2 leftStick = Gamepad.LeftStick;
		if (leftStick.magnitude < joystickDeadZone)
		{
			leftStick = Vector2.zero;
		}
		else
		{
			leftStick = leftStick.normalized * ((leftStick.magnitude - joystickDeadZone) / (1f - joystickDeadZone));
		}

		float ret = 0f;
		// Only the Pressed state counts, so on the frame a d-pad button is JustPressed the result
		// comes from the stick. Left wins over Right if both are held.
		if(Left == Gamepad.ButtonMode.Pressed)
		{
			ret = -1f;
		}
		else if(Right == Gamepad.ButtonMode.Pressed)
		{
			ret = 1f;
		}else if (leftStick.x < -0.5f) {
			ret = -1f;
		}else if (leftStick.x > 0.5f) {
			ret = 1f;
		}else{
			ret = 0f;
		}

		return ret;
	}
	public static float GetAxisRawVertical()
	{
		float joystickDeadZone = 0.3f;
		Vector2 leftStick = Gamepad.LeftStick;
		if (leftStick.magnitude < joystickDeadZone)
		{
			leftStick = Vector2.zero;
		}
		else
		{
			leftStick = leftStick.normalized * ((leftStick.magnitude - joystickDeadZone) / (1f - joystickDeadZone));
		}

		float ret = 0f;
		// Same order as the horizontal version, with Up taking precedence over Down.
		if(Up == Gamepad.ButtonMode.Pressed)
		{
			ret = 1f;
		}
		else if(Down == Gamepad.ButtonMode.Pressed)
		{
			ret = -1f;
		}else if (leftStick.y < -0.5f) {
			ret = -1f;
		}else if (leftStick.y > 0.5f) {
			ret = 1f;
		}else{
			ret = 0f;
		}

		return ret;
	}



	/// <summary>
	/// Each of these three checks one mode only, so Any ignores a button during its JustPressed
	/// frame.
	/// </summary>
	public static bool AnyDown() {
		for (int i = 0; i < buttons.Length; i++) {
			if (buttons [i] == ButtonMode.JustPressed) {
				return true;
			}
		}
		return false;
	}

	public static bool AnyUp() {
		for (int i = 0; i < buttons.Length; i++) {
			if (buttons [i] == ButtonMode.JustReleased) {
				return true;
			}
		}
		return false;
	}

	public static bool Any() {
		for (int i = 0; i < buttons.Length; i++) {
			if (buttons [i] == ButtonMode.Pressed) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reads the raw stick, without the dead zone. Returns true when the axis is now at least 0.5
	/// from centre, was at most 0.5 last frame, and points the requested way. Example: previous y
	/// 0.2 and current y -0.8 give true for Down and false for Up. Any other Buttons value returns
	/// false.
	/// </summary>
	public static bool AxisJustPressedDirection(Buttons dir)
	{
		if(dir == Buttons.Down)
		{
			float currentFrameAxis = LeftStick.y;
			if(Mathf.Abs(currentFrameAxis) >= 0.5f && 
			Mathf.Abs(LeftStickPrev.y) <= 0.5f)
			{
				return (currentFrameAxis < 0);
			}
			return false;
		}
		else if(dir == Buttons.Up)
		{
			float currentFrameAxis = LeftStick.y;
			if(Mathf.Abs(currentFrameAxis) >= 0.5f &&
			Mathf.Abs(LeftStickPrev.y) <= 0.5f )	
			{
				return (currentFrameAxis > 0);
			}
			return false;
		}
		else if(dir == Buttons.Left)
		{
			float currentFrameAxis = LeftStick.x;
			if(Mathf.Abs(currentFrameAxis) >= 0.5f &&
			Mathf.Abs(LeftStickPrev.x) <= 0.5f)
			{
				return (currentFrameAxis < 0);
			}
			return false;
		}
		else if(dir == Buttons.Right)
		{
			float currentFrameAxis = LeftStick.x;
			if(Mathf.Abs(currentFrameAxis) >= 0.5f &&
			Mathf.Abs(LeftStickPrev.x) <= 0.5f)
			{
				return (currentFrameAxis > 0);
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Returns true on the frame the stick leaves the requested side, meaning the previous value
	/// was at or past 0.5 on that side and the current value is back inside. Example: previous x
	/// -0.7 and current x -0.3 give true for Left.
	/// </summary>
	public static bool AxisJustReleasedDirection(Buttons dir)
	{
		if(dir == Buttons.Down) 
		{
			float currentFrameAxis = LeftStick.y;
			if(LeftStickPrev.y <= -0.5f && 
				currentFrameAxis> -0.5f)
			{
				return true;
			}
			return false;
		}
		else if(dir == Buttons.Up)
		{
			float currentFrameAxis = LeftStick.y;
			if(LeftStickPrev.y >= 0.5f &&
				currentFrameAxis < 0.5f )	
			{
				return true;
			}
			return false;
		}
		else if(dir == Buttons.Left)
		{
			float currentFrameAxis = LeftStick.x;
			if(LeftStickPrev.x <= -0.5f &&
				currentFrameAxis > -0.5f)
			{
				return true;
			}
			return false;
		}
		else if(dir == Buttons.Right)
		{
			float currentFrameAxis = LeftStick.x;
			if(LeftStickPrev.x >= 0.5f &&
				currentFrameAxis < 0.5f)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// ConsoleControllerManager.instance must already exist. Both durations default to 1.
	/// </summary>
	public static void Vibration(float leftVibration,float rightVibration,float leftMotorDuration = 1f,float rightMotorDuration = 1f)
	{
		ConsoleControllerManager.instance.Vibration(leftVibration,rightVibration,leftMotorDuration,rightMotorDuration);
	}


}
