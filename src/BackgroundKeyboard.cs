/*
 * Hooks keys system-wide through RawInput, even while the app is unfocused and without blocking
 * them from other programs, and forwards each pressed key's name as a string to onKeyDown.
 */
using System;
using UnityEngine;
using UnityRawInput;

public class BackgroundKeyboard : MonoBehaviour
{
    public Action<string> onKeyDown;

    private void OnEnable()
    {
        RawInput.WorkInBackground = true;
        RawInput.InterceptMessages = false;
        RawInput.OnKeyDown += OnKeyDownWin;
        RawInput.Start();
    }

    private void OnKeyDownWin(RawKey key)
    {
        if (RawInput.IsKeyDown(key))
        {
            onKeyDown?.Invoke(key.ToString());
        }
    }

    private void OnDisable()
    {
        RawInput.Stop();
        RawInput.OnKeyDown -= OnKeyDownWin;
    }
}
