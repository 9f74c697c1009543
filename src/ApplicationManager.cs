/*
 * Runs the app's two modes: a windowed settings screen and a full-screen transparent web overlay.
 * Start records the monitor resolution and subscribes to URL confirmation, global key presses and
 * bound function keys, then halves the window after a short delay. Confirming a URL switches to
 * the overlay at the recorded resolution, and the back function returns to settings at half size.
 * isWebView gates every function-key action, so the keys act only while the overlay is shown.
 */
using System.Collections;
using UnityEngine;

public class ApplicationManager : MonoBehaviour
{
    private const int DEFAULT_RESOLUTION_WIDTH = 800;
    private const int DEFAULT_RESOLUTION_HEIGHT = 600;
    private const float DELAY = 0.05f;

    [SerializeField] private TransparentWindow transparentWindow;
    [SerializeField] private SettingsManager settingsManager;
    [SerializeField] private ControlsSettings controlsSettings;
    [SerializeField] private WebViewController webViewController;
    [SerializeField] private BackgroundKeyboard backgroundKeyboard;
    [SerializeField] private AudioListener audioListener;
    [SerializeField] private Kirurobo.UniWindowController uniWindowController;

    /// <summary>
    /// Captured in Start before any resize, so it is the size OnConfirmUrl restores for the
    /// overlay.
    /// </summary>
    private Resolution defaultResolution;
    private bool isWebView;

    private void Start()
    {
        uniWindowController.shouldFitMonitor = false;
        defaultResolution = Screen.currentResolution;
        settingsManager.onConfirmUrl += OnConfirmUrl;
        isWebView = false;
        backgroundKeyboard.onKeyDown += OnKeyDown;
        controlsSettings.onFunctionKey += OnClickedFunctionKey;
        StartCoroutine(AfterStart());
    }

    private IEnumerator AfterStart()
    {
        yield return new WaitForSeconds(DELAY);
        Resolution screenSize = Screen.currentResolution;
        // Halves the current monitor size in windowed mode, e.g. 1920x1080 becomes a 960x540
        // window.
        Screen.SetResolution(screenSize.width / 2, screenSize.height / 2, false);
    }

    private void OnKeyDown(string key)
    {
        // Every key goes to ControlsSettings, which either records it as a new binding or raises
        // onFunctionKey, which leads back to OnClickedFunctionKey.
        controlsSettings.OnKeyDown(key);
    }

    private void OnClickedFunctionKey(ControlsSettings.Function function)
    {
        switch (function)
        {
            case ControlsSettings.Function.BackToSettings:
                BackToSettings();
                break;
            case ControlsSettings.Function.MuteAudio:
                MuteUnmuteAudio();
                break;
            case ControlsSettings.Function.TurnOnOffOverlay:
                TurnOffOnOverlay();
                break;
        }
    }

    private void BackToSettings()
    {
        // Pressing the back key on the settings screen does nothing, because isWebView is already
        // false there.
        if (isWebView)
        {
            webViewController.HideWebView();
            settingsManager.ShowSettingsPanel();
            transparentWindow.SetBackgroundClickable();
            isWebView = false;
            // Resizes after DELAY, with the same halving as AfterStart.
            StartCoroutine(DelayToBackResolution());
        }
    }

    private IEnumerator DelayToBackResolution()
    {
        yield return new WaitForSeconds(DELAY);
        Resolution screenSize = Screen.currentResolution;
        Screen.SetResolution(screenSize.width / 2, screenSize.height / 2, false);
    }

    private void MuteUnmuteAudio()
    {
        if (isWebView)
        {
            webViewController.ChangeAudioMute();
        }
    }

    private void TurnOffOnOverlay()
    {
        if (isWebView)
        {
            webViewController.TurnOnOffOverlay();
        }
    }

    private void OnConfirmUrl(string url)
    {
        controlsSettings.OnConfirmUrl();
        isWebView = true;
        webViewController.Init(url, transparentWindow, settingsManager.IsAudioOff());
        // Full screen at the resolution saved in Start, since the settings screen had halved the
        // window.
        Screen.SetResolution(defaultResolution.width, defaultResolution.height, true);
        transparentWindow.MakeWindowTransparent();
    }

    private void OnApplicationFocus(bool focus)
    {
        // When the app loses focus in overlay mode, the transparent window settings are applied
        // again.
        if (!focus && isWebView)
        {
            transparentWindow.MakeWindowTransparent();
        }
    }

    private void OnDisable()
    {
        // Unsubscribes the three handlers added in Start.
        settingsManager.onConfirmUrl -= OnConfirmUrl;
        backgroundKeyboard.onKeyDown -= OnKeyDown;
        controlsSettings.onFunctionKey -= OnClickedFunctionKey;
    }
}
