/*
 * Checks the joystick and keyboard input through the Gamepad state and the GamepadInput queries.
 * It covers per-frame button edges and the axis dead zones, where the raw axis snaps to -1, 0 or
 * 1. It also checks how the D-pad and stick combine, vibration scaled by the saved level and the
 * cheat sequences read from pad buttons.
 */
using UnityEngine;
using Xunit;

public class InputTests : GameTest
{
    [Fact]
    public void J17_PadAndKeyboardMeetInOneStateWithEdgesDeadZonesAndScaledVibration()
    {
        Load("Menu");
        pad.SetButton("A", true);
        Frames(1);
        // Edges advance one frame at a time: JustPressed, Pressed, JustReleased, None.
        Assert.Equal(Gamepad.ButtonMode.JustPressed, Gamepad.A);
        Assert.True(GamepadInput.JumpDown());
        Assert.Equal(Gamepad.ButtonMode.JustPressed, Gamepad.confirmButton);
        Frames(1);
        Assert.Equal(Gamepad.ButtonMode.Pressed, Gamepad.A);
        Assert.False(GamepadInput.JumpDown());
        pad.SetButton("A", false);
        Frames(1);
        Assert.Equal(Gamepad.ButtonMode.JustReleased, Gamepad.A);
        Assert.True(GamepadInput.JumpUp());
        Frames(1);
        Assert.Equal(Gamepad.ButtonMode.None, Gamepad.A);

        // The keyboard Jump reaches the same down and up queries and the any-key checks.
        Host.SetButton("Jump", true);
        Frames(1);
        Assert.True(GamepadInput.JumpDown() && GamepadInput.AnyKeyDown());
        Host.SetButton("Jump", false);
        Frames(1);
        Assert.True(GamepadInput.JumpUp() && GamepadInput.AnyKeyUp());

        // A keyboard -1 beats a pad value of 0.2; at 0.5 the pad's value passes through while the
        // raw axis stays 0, and 0.9 gives raw 1.
        Host.SetAxis("Horizontal", -1);
        pad.SetAxis("MoveHorizontal", 0.2f);
        Frames(1);
        Assert.Equal(-1f, GamepadInput.GetAxisHorizontal());
        pad.SetAxis("MoveHorizontal", 0.5f);
        Frames(1);
        Assert.Equal(0.5f, GamepadInput.GetAxisHorizontal());
        Assert.Equal(0f, Gamepad.GetAxisRawHorizontal());
        pad.SetAxis("MoveHorizontal", 0.9f);
        Frames(1);
        Assert.Equal(1f, Gamepad.GetAxisRawHorizontal());

        State.vibrationLevel = 0.5f;
        VibrationManager.instance.vibration(1f, 0.4f, 0.3f, 0.2f);
        // The level of 0.5 halves the first two values (1 to 0.5 and 0.4 to 0.2), and the last two
        // pass unchanged.
        Assert.Equal(new[] { 0.5f, 0.2f, 0.3f, 0.2f }, pad.lastVibration);
    }

    [Fact]
    public void TheDPadOverridesTheStickAndStickEdgesFireOnceAcrossHalf()
    {
        Load("Menu");
        // On the first frame the stick's down edge and raw -1 are reported; from the next frame
        // the held D-pad Up gives 1.
        pad.SetAxis("MoveVertical", -0.8f);
        pad.SetButton("Up", true);
        Frames(1);
        Assert.True(Gamepad.AxisJustPressedDirection(Gamepad.Buttons.Down));
        Assert.Equal(-1f, Gamepad.GetAxisRawVertical());
        Frames(1);
        Assert.False(Gamepad.AxisJustPressedDirection(Gamepad.Buttons.Down));
        Assert.Equal(1f, Gamepad.GetAxisRawVertical());
        // Moving the stick to -0.2 crosses back over half, so Down gets one release edge and Up
        // none.
        pad.SetAxis("MoveVertical", -0.2f);
        Frames(1);
        Assert.True(Gamepad.AxisJustReleasedDirection(Gamepad.Buttons.Down));
        Assert.False(Gamepad.AxisJustReleasedDirection(Gamepad.Buttons.Up));
    }

    [Fact]
    public void CancelComesFromBPauseFromItsPressAndZoomOnlyWhileHeld()
    {
        Load("Menu");
        pad.SetButton("B", true);
        Frames(1);
        Assert.True(GamepadInput.CancelDown());
        pad.SetButton("B", false);
        // Pause fires on the frame of the Start press, while the L2 zoom is only reported from the
        // next frame.
        pad.SetButton("L2", true);
        pad.SetButton("Start", true);
        Frames(1);
        Assert.True(GamepadInput.PauseDown());
        Assert.False(GamepadInput.ZoomInDown() || GamepadInput.ZoomOutDown());
        Frames(1);
        Assert.True(GamepadInput.ZoomInDown());
        Assert.False(GamepadInput.PauseDown());
    }

    [Fact]
    public void J20_PadSequencesToggleGodModeAndTheFpsReadout()
    {
        Load("Menu");
        Program.joystick = pad;
        // Program.Run feeds the first sequence, ending in A, to god mode.
        foreach (string b in new[] { "Up", "Down", "Left", "Right", "Up", "Up", "Down", "Down", "Left", "Left", "Right", "Right", "A" }) Program.Run("pad " + b);
        Assert.True(CheatManager.IsGodMode);
        // The second sequence starts with B, ends in X and turns on the FPS readout, leaving god
        // mode on.
        foreach (string b in new[] { "B", "Up", "Down", "Left", "Right", "Up", "Up", "Down", "Down", "Left", "Left", "Right", "Right", "X" }) Pad(b);
        Assert.True(CheatManager.FPSMode);
        Assert.True(CheatManager.IsGodMode);
        Frames(1);
        // The readout label is drawn on the next frame and shows 60 fps.
        Assert.EndsWith("fps)", GUI.lastLabel);
        Assert.Contains("(60 fps)", GUI.lastLabel);
    }
}
