// Stand-in for Unity's Input (UnityEngine): the keys pressed. No device exists here; PressKey is the device's press,
// and the key is down during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> s_DownFrame = new Dictionary<KeyCode, int>();

        public static bool GetKeyDown(KeyCode key) => s_DownFrame.TryGetValue(key, out int frame) && frame == Time.frameCount;

        // The device presses the key (the Android back key is Escape).
        public static void PressKey(KeyCode key) => s_DownFrame[key] = Time.frameCount + 1;

        internal static void Reset() => s_DownFrame.Clear();
    }
}
