// Stand-in for CN Controls (CnControls), the on-screen buttons and sticks: the host presses a button.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, int> pressedAt = new Dictionary<string, int>();

        /// <summary>True in the frame after the host pressed that button.</summary>
        public static bool GetButtonDown(string name) => pressedAt.TryGetValue(name, out var f) && f + 1 == Time.frameCount;

        /// <summary>The player taps the on-screen button (the host's input).</summary>
        public static void Press(string name) => pressedAt[name] = Time.frameCount;
    }
}
