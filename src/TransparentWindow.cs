/*
 * Switches the window between a topmost, transparent overlay fitted to the chosen monitor with
 * raycast hit testing, and a plain window behind other windows.
 */
using Kirurobo;
using UnityEngine;

public class TransparentWindow : MonoBehaviour
{
    [SerializeField] private UniWindowController uniWindow;

    public void MakeWindowTransparent()
    {
        uniWindow.isTransparent = true;
        uniWindow.isTopmost = true;
        uniWindow.shouldFitMonitor = true;
        uniWindow.isHitTestEnabled = true;
        uniWindow.hitTestType = UniWindowController.HitTestType.Raycast;
        uniWindow.opacityThreshold = 1f;
        Application.runInBackground = true;

        // Each call schedules one more PlayerPrefs wipe half a second later, which keeps only the
        // values listed in ClearPrefsFromResolution.
        Invoke(nameof(LateClear), 0.5f);
    }

    public void SetBackgroundClickable()
    {
        // Only these three flags are reset; the hit-test settings stay as MakeWindowTransparent
        // left them.
        uniWindow.isTransparent = false;
        uniWindow.isTopmost = false;
        uniWindow.shouldFitMonitor = false;
    }

    private void LateClear()
    {
        SettingsPanel.ClearPrefsFromResolution();
    }
}
