/*
 * Combines an external gamepad state with Unity's Input manager into static action queries, so
 * callers ask for an action rather than a device. Axis queries pick one source: the stick if it is
 * pushed far enough, otherwise the named Input axis. Button queries OR the gamepad's ButtonMode
 * state with the matching Input button or key, so either device can trigger the action. The class
 * keeps no state of its own. The press and release edges come from Gamepad.ButtonMode and from
 * Unity's GetButtonDown and GetButtonUp, which report a change on a single frame only.
 */
using UnityEngine;

public class GamepadInput
{
	//Left
	public static float GetAxisHorizontal()
	{
		// The stick wins only beyond a 0.3 dead zone. A stick x of 0.5 returns 0.5. A stick x of
		// 0.2 falls through to the keyboard axis, so a resting stick never masks key input.
		if (System.Math.Abs(Gamepad.LeftStick.x) > 0.3)
		{
			return Gamepad.LeftStick.x;
		}
		else
		{
			return Input.GetAxis("Horizontal");
		}
	}
	//Up
	public static float GetAxisVertical()
	{
		if (System.Math.Abs(Gamepad.LeftStick.y) > 0.3)
		{
			return Gamepad.LeftStick.y;
		}
		else
		{
			return Input.GetAxis("Vertical");
		}
	}
	//Start
	public static bool PauseDown()
	{
		// JustPressed and GetButtonDown are both one-frame edges, so holding the button reports
		// true only on the first frame.
		if (Gamepad.Start == Gamepad.ButtonMode.JustPressed || Input.GetButtonDown("Menu"))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	//B
	public static bool CancelDown()
	{
		if (Gamepad.cancelButton == Gamepad.ButtonMode.JustPressed || Input.GetButtonDown("Cancel"))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	//A
	public static bool JumpDown()
	{
		if (Gamepad.A == Gamepad.ButtonMode.JustPressed || Input.GetButtonDown("Jump"))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	//A
	public static bool JumpUp()
	{
		if (Gamepad.A == Gamepad.ButtonMode.JustReleased || Input.GetButtonUp("Jump"))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	//X
	public static bool DashDown()
	{
		if (Gamepad.X == Gamepad.ButtonMode.JustPressed || Input.GetButtonDown("Dash"))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	//L1 or L2
	public static bool ZoomInDown()
	{
		// Unlike the other buttons this checks held states (Pressed and GetButton), so it stays
		// true every frame while either shoulder button or the key is held, which suits continuous
		// zooming.
		if (Gamepad.L1 == Gamepad.ButtonMode.Pressed || Gamepad.L2 == Gamepad.ButtonMode.Pressed || Input.GetButton("ZoomIn"))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	//R1 or R2
	public static bool ZoomOutDown()
	{
		if (Gamepad.R1 == Gamepad.ButtonMode.Pressed || Gamepad.R2 == Gamepad.ButtonMode.Pressed || Input.GetButton("ZoomOut"))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	//Y
	public static bool MapDown()
	{
		if (Gamepad.Y == Gamepad.ButtonMode.JustPressed || Input.GetButtonDown("Map"))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	public static bool AnyKeyDown()
	{
		// Any of B, A, X, Y or Start on the pad, the Cancel or Jump buttons, or Space, Return or
		// Escape counts. B is read directly here, while CancelDown reads Gamepad.cancelButton.
		if (Gamepad.B == Gamepad.ButtonMode.JustPressed ||
			Gamepad.A == Gamepad.ButtonMode.JustPressed ||
			Gamepad.X == Gamepad.ButtonMode.JustPressed ||
			Gamepad.Y == Gamepad.ButtonMode.JustPressed ||
			Gamepad.Start == Gamepad.ButtonMode.JustPressed ||
			Input.GetButtonDown("Cancel") ||
			Input.GetButtonDown("Jump") ||
			Input.GetKeyDown(KeyCode.Space) ||
			Input.GetKeyDown(KeyCode.Return) ||
			Input.GetKeyDown(KeyCode.Escape))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	public static bool AnyKeyUp()
	{
		// Same set of inputs as AnyKeyDown, tested for the release edge instead of the press edge.
		if (Gamepad.B == Gamepad.ButtonMode.JustReleased ||
			Gamepad.A == Gamepad.ButtonMode.JustReleased ||
			Gamepad.X == Gamepad.ButtonMode.JustReleased ||
			Gamepad.Y == Gamepad.ButtonMode.JustReleased ||
			Gamepad.Start == Gamepad.ButtonMode.JustReleased ||
			Input.GetButtonUp("Cancel") ||
			Input.GetButtonUp("Jump") ||
			Input.GetKeyUp(KeyCode.Space) ||
			Input.GetKeyUp(KeyCode.Return) ||
			Input.GetKeyUp(KeyCode.Escape))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	public static bool AnyKey()
	{
		// Same set again, tested as held, so it is true on every frame any of them stays down.
		if (Gamepad.B == Gamepad.ButtonMode.Pressed ||
			Gamepad.A == Gamepad.ButtonMode.Pressed ||
			Gamepad.X == Gamepad.ButtonMode.Pressed ||
			Gamepad.Y == Gamepad.ButtonMode.Pressed ||
			Gamepad.Start == Gamepad.ButtonMode.Pressed ||
			Input.GetButton("Cancel") ||
			Input.GetButton("Jump") ||
			Input.GetKey(KeyCode.Space) ||
			Input.GetKey(KeyCode.Return) ||
			Input.GetKey(KeyCode.Escape))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
