/*
 * Always reports false, so Gamepad treats A as confirm and B as cancel.
 */
using Rewired;
using UnityEngine;

public class DetectEnterButton {

    public static bool useCircleButton() {
        return false;
    }
}
