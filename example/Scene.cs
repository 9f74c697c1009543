using System;
using System.Reflection;
using Kirurobo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vuplex.WebView;

/// <summary>
/// The app's main scene, as the engine loads it: the objects, their scripts and every serialized
/// field. The version URL comes from the VERSION_URL environment variable.
/// </summary>
public static class Scene
{
    public static readonly Color selectedButtonColor = new Color(1f, 0.8f, 0.2f, 1f);
    public static readonly Color defaultButtonColor = new Color(1f, 1f, 1f, 1f);

    public static void Load()
    {
        Application.version = typeof(Scene).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
        Player.LoadScene(Build);
    }

    private static void Build()
    {
        GameObject app = new GameObject("App");
        UniWindowController window = app.AddComponent<UniWindowController>();
        ApplicationManager applicationManager = app.AddComponent<ApplicationManager>();
        SettingsManager settingsManager = app.AddComponent<SettingsManager>();
        TransparentWindow transparentWindow = app.AddComponent<TransparentWindow>();
        WebViewController webViewController = app.AddComponent<WebViewController>();
        BackgroundKeyboard backgroundKeyboard = app.AddComponent<BackgroundKeyboard>();
        VersionValidate versionValidate = app.AddComponent<VersionValidate>();

        Transform canvas = Add<Canvas>("Canvas", null).transform;
        SettingsPanel panel = Add<SettingsPanel>("SettingsPanel", canvas);
        TMP_InputField url = Add<TMP_InputField>("Url", panel.transform);
        TMP_Dropdown audio = Add<TMP_Dropdown>("Audio", panel.transform);
        audio.AddOptions(new() { new() { text = "Off" }, new() { text = "On" } });
        Fill(panel, ("urlInputField", url), ("enableApplicationLevelAudioDropdown", audio),
            ("monitorsDropdown", Add<TMP_Dropdown>("Monitor", panel.transform)), ("confirmButton", Add<Button>("Confirm", panel.transform)),
            ("closeButton", Add<Button>("Close", panel.transform)), ("visitDiscordButton", Add<Button>("Discord", panel.transform)),
            ("discordUrl", "https://example.com/discord"), ("visitDashboardButton", Add<Button>("Dashboard", panel.transform)),
            ("dashboardURL", "https://example.com/dashboard"));

        ControlsSettings controls = Add<ControlsSettings>("Controls", panel.transform);
        Fill(controls, ("selectedButtonColor", selectedButtonColor), ("defaultButtonColor", defaultButtonColor),
            ("resetButton", Add<Button>("Reset", controls.transform)), ("settingsPanel", panel));
        foreach ((string function, string field) in new[] { ("TurnOnOffOverlay", "turnOnOff"), ("MuteAudio", "muteUnmute"), ("BackToSettings", "backToSettings") })
        {
            Button button = Add<Button>(function, controls.transform);
            Fill(controls, (field + "Button", button), (field + "ButtonImage", button.gameObject.AddComponent<Image>()),
                (field + "KeyText", Add<TMP_Text>(function + "Key", button.transform)));
        }

        Fill(versionValidate, ("projectVersion", Add<TMP_Text>("Version", panel.transform)), ("avaliableUpdateText", Add<TMP_Text>("UpdateText", panel.transform)),
            ("buttonToUpdate", Add<Button>("Update", panel.transform)), ("url", Environment.GetEnvironmentVariable("VERSION_URL")));

        // What the CanvasWebViewPrefab resource holds: a fade over the view's RawImage.
        CanvasWebViewPrefab.resource = view => Fill(view.AddComponent<FadeControll>(), ("images", new[] { view.GetComponent<RawImage>() }));
        GameObject prefab = new GameObject("CanvasWebViewPrefab");
        prefab.SetActive(false);
        Canvas webViewCanvas = Add<Canvas>("WebView", canvas);
        TMP_Text notification = Add<TMP_Text>("Notification", canvas);
        notification.gameObject.SetActive(false);
        Fill(webViewController, ("canvas", webViewCanvas), ("canvasWebViewPrefab", prefab.AddComponent<CanvasWebViewPrefab>()),
            ("webViewParent", webViewCanvas.transform), ("notificationText", notification));

        Fill(applicationManager, ("transparentWindow", transparentWindow), ("settingsManager", settingsManager), ("controlsSettings", controls),
            ("webViewController", webViewController), ("backgroundKeyboard", backgroundKeyboard),
            ("audioListener", app.AddComponent<AudioListener>()), ("uniWindowController", window));
        Fill(settingsManager, ("settingsPanel", panel), ("uniWindow", window));
        Fill(transparentWindow, ("uniWindow", window));
    }

    private static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        GameObject gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.parent = parent;
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Sets serialized fields by name, private ones included, as the engine's serializer does.
    /// </summary>
    private static void Fill(object target, params (string field, object value)[] fields)
    {
        foreach ((string field, object value) in fields)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
