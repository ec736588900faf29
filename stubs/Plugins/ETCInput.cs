// Stand-in for the Easy Touch Controls plug-in's input class: the host presses an on-screen
// control, and GetButtonDown is true for it in the next frame only.
using System.Collections.Generic;
using UnityEngine;

public static class ETCInput
{
    static Dictionary<string, int> _pressedFrame = new Dictionary<string, int>();

    public static bool GetButtonDown(string buttonName)
    {
        return _pressedFrame.TryGetValue(buttonName, out int frame) && frame == Time.frameCount;
    }

    // Host-facing: a touch on the control, read in the next frame.
    public static void Press(string buttonName)
    {
        _pressedFrame[buttonName] = Time.frameCount + 1;
    }
}
