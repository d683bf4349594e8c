/*
 * Watches gamepad presses for two button sequences that toggle static flags, and draws a smoothed
 * frame-time readout while one of them is on. Update appends one letter per newly pressed button
 * to a buffer, tests the buffer for the sequences, then folds the frame's unscaled time into a
 * running average that OnGUI reads. Other code reads IsGodMode and FPSMode directly.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;

public class CheatManager : MonoBehaviour
{
    public static bool FPSMode;

    /// <summary>
    /// Smoothed seconds per frame, moved a tenth of the way toward each new frame's time.
    /// </summary>
    float deltaTime = 0.0f;
    GUIStyle style = new GUIStyle();
    /// <summary>
    /// The label spans the full width and the top fifteenth of the screen, the same height OnGUI
    /// uses as the font size.
    /// </summary>
    Rect rect = new Rect(0f, 0f, Screen.width, Screen.height * 2 / 30);

    Color textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    private string command = string.Empty;

    public static bool IsGodMode = false;

    private void Awake()
    {
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 1;
        QualitySettings.pixelLightCount = 0;
    }

    private void Update()
    {
        // Presses that land in the same frame are appended in the fixed order a, b, x, y, u, d, l,
        // r, whatever order they happened in.
        if (Gamepad.A == Gamepad.ButtonMode.JustPressed)
        {
            command = command + "a";
        }
        if (Gamepad.B == Gamepad.ButtonMode.JustPressed)
        {
            command = command + "b";
        }
        if (Gamepad.X == Gamepad.ButtonMode.JustPressed)
        {
            command = command + "x";
        }
        if (Gamepad.Y == Gamepad.ButtonMode.JustPressed)
        {
            command = command + "y";
        }
        if (Gamepad.Up == Gamepad.ButtonMode.JustPressed)
        {
            command = command + "u";
        }
        if (Gamepad.Down == Gamepad.ButtonMode.JustPressed)
        {
            command = command + "d";
        }
        if (Gamepad.Left == Gamepad.ButtonMode.JustPressed)
        {
            command = command + "l";
        }
        if (Gamepad.Right == Gamepad.ButtonMode.JustPressed)
        {
            command = command + "r";
        }

        // On each frame where the buffer holds 20 or more characters, one character is dropped,
        // the one at index 1.
        if (command.Length >= 20)
        {
            command = command.Remove(1, 1);
        }

        // Clearing the buffer after a match means the sequence must be entered again to toggle
        // back, and it stops the second check from matching the same input.
        if (command.Contains("udlruuddllrra"))
        {
            Debug.LogError("IsGodMode");
            IsGodMode = !IsGodMode;
            command = string.Empty;
        }

        if (command.Contains("udlruuddllrrx"))
        {
            Debug.LogError("FPSMode");
            FPSMode = !FPSMode;
            command = string.Empty;
        }

        // Example: at a 0.0167 s average and a 0.0333 s frame, the average becomes 0.0167 + 0.0166
        // × 0.1 ≈ 0.0184 s.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    private void LateUpdate()
    {
    }

    void OnGUI()
    {
        if (FPSMode)
        {
            style.alignment = TextAnchor.UpperLeft;
            // Integer division: a 1080-pixel-high screen gives 1080 * 2 / 30 = 72.
            style.fontSize = Screen.height * 2 / 30;
            style.normal.textColor = textColor;
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            GUI.Label(rect, text, style);
        }
    }
}
