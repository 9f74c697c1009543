// Stand-in for the raw keyboard hook (UnityRawInput). There is no system keyboard hook here: a key
// press reaches it through Press, from the start or a test, and is raised only while it is started.
using System;
using System.Collections.Generic;

namespace UnityRawInput
{
    public enum RawKey
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class RawInput
    {
        private static readonly HashSet<RawKey> pressedKeys = new HashSet<RawKey>();
        private static bool running;

        public static bool WorkInBackground { get; set; }

        public static bool InterceptMessages { get; set; }


        public static event Action<RawKey> OnKeyDown;

        public static void Start()
        {
            running = true;
        }

        public static void Stop()
        {
            running = false;
        }

        public static bool IsKeyDown(RawKey key)
        {
            return pressedKeys.Contains(key);
        }

        /// <summary>
        /// One key press from the keyboard: raised only while started, the key being down meanwhile.
        /// </summary>
        public static void Press(RawKey key)
        {
            if (!running)
            {
                return;
            }
            pressedKeys.Add(key);
            OnKeyDown?.Invoke(key);
            pressedKeys.Remove(key);
        }
    }
}
