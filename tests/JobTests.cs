/*
 * Runs the scene that the start loads by feeding text commands to Terminal.Execute and judging the
 * list of lines that Terminal.Screen returns. Saved settings, environment variables, the raw
 * keyboard and scene objects are static and shared, so each test resets the variables and prefs
 * first and may call Start again to reload. Hotkeys and rebinding go through "key" commands, timed
 * steps through "wait", and link output is read from the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kirurobo;
using UnityEngine;
using UnityRawInput;
using Vuplex.WebView;
using Xunit;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of ../shared/JOBS.md, then the rules they rest on, each through the scene that
/// the start loads, driven by the start's own commands and judged on what the screen shows.
/// </summary>
public class JobTests
{
    private const string URL = "https://example.org/page";

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. Setting a
    /// variable to null removes it, so no monitor count or version address set by an earlier test
    /// remains.
    /// </summary>
    public JobTests()
    {
        Environment.SetEnvironmentVariable("MONITOR_COUNT", null);
        Environment.SetEnvironmentVariable("VERSION_URL", null);
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// The wait lets the first frames run. Right after Scene.Load the window is still 1920x1080,
    /// and only after this wait is it halved to 960x540.
    /// </summary>
    private static List<string> Start()
    {
        Scene.Load();
        return Run("wait 0.1");
    }

    /// <summary>
    /// With no commands this only reads the screen, as Run() does to look without acting.
    /// </summary>
    private static List<string> Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Terminal.Execute(command);
        }
        return Terminal.Screen();
    }

    /// <summary>
    /// Passes when every given line is on the screen; order, duplicates and extra lines are
    /// ignored.
    /// </summary>
    private static void Shows(List<string> screen, params string[] lines)
    {
        Assert.Superset(lines.ToHashSet(), screen.ToHashSet());
    }

    /// <summary>
    /// The finally block restores the console even when a command throws, so later tests print
    /// normally.
    /// </summary>
    private static string Printed(params string[] commands)
    {
        TextWriter standardOutput = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            Run(commands);
        }
        finally
        {
            Console.SetOut(standardOutput);
        }
        return printed.ToString();
    }

    /// <summary>
    /// Makes no other choice, so the hotkeys stay at their defaults: F9 overlay, F10 mute, F12 back
    /// to settings.
    /// </summary>
    private static void Overlay()
    {
        Start();
        Run("type " + URL, "click Confirm", "wait 0.1");
    }

    [Fact]
    public void StartOpensHalfSizeWindowWithSavedSettings()
    {
        PlayerPrefs.SetString("URL", URL);
        PlayerPrefs.SetInt(SettingsPanel.ENABLE_APLLICATION_LEVEL_AUDIO_SETTING, 0);
        // Keys are saved as their names under the function's name.
        PlayerPrefs.SetString("MuteAudio", "F5");
        Screen.SetResolution(1920, 1080, false);
        Scene.Load();
        Assert.Contains("window: 1920x1080 windowed", Run());
        List<string> screen = Run("wait 0.1");
        Assert.Contains("window: 960x540 windowed", screen);
        // With MONITOR_COUNT removed, the dropdown is locked as with one monitor.
        Shows(screen, $"Url: \"{URL}\"", "Audio: Off", "Monitor: Monitor 1 (disabled)", "[Confirm]",
            "TurnOnOffOverlayKey: F9", "MuteAudioKey: F5", "BackToSettingsKey: F12");
    }

    [Fact]
    public void SettingsFormEnablesConfirmOnlyWithUrl()
    {
        Environment.SetEnvironmentVariable("MONITOR_COUNT", "3");
        Assert.Contains("[Confirm] (disabled)", Start());
        // The monitor index is zero-based, so index 2 of three shows "Monitor 3".
        List<string> screen = Run("type " + URL, "select Audio 0", "select Monitor 2");
        Shows(screen, "[Confirm]", "Audio: Off", "Monitor: Monitor 3");
        // "type" with no text clears the address, which disables Confirm again.
        Assert.Contains("[Confirm] (disabled)", Run("type"));
    }

    [Fact]
    public void MonitorDropdownFallsBackToFirstAndLocksWithOneMonitor()
    {
        // A saved index of 2 is out of range for two monitors, so the first is shown.
        PlayerPrefs.SetInt("MonitorIndex", 2);
        Environment.SetEnvironmentVariable("MONITOR_COUNT", "2");
        Assert.Contains("Monitor: Monitor 1", Start());
        Environment.SetEnvironmentVariable("MONITOR_COUNT", "1");
        Assert.Contains("Monitor: Monitor 1 (disabled)", Start());
    }

    [Fact]
    public void RebindingSavesTheNextKeyAndResetRestoresDefaults()
    {
        Start();
        // A clicked function waits, highlighted, for the next key. After "key G" the highlight is
        // gone and "G" is saved.
        Assert.Contains("[MuteAudio] highlighted", Run("type " + URL, "select Audio 0", "click MuteAudio"));
        Assert.Contains("MuteAudioKey: G", Run("key G"));
        Assert.Equal("G", PlayerPrefs.GetString("MuteAudio"));
        Assert.Contains("[MuteAudio]", Run());
        PlayerPrefs.SetInt("isMuted", 1);
        List<string> screen = Run("click Reset");
        Shows(screen, "MuteAudioKey: F10", "Url: \"\"", "Audio: On", "[Confirm] (disabled)");
        Assert.Equal(0, PlayerPrefs.GetInt("isMuted"));
    }

    [Fact]
    public void KeyBoundElsewhereLeavesThatFunctionNoneAndConfirmDisabled()
    {
        Start();
        // F9 belonged to TurnOnOffOverlay, so that function is left with NONE, which keeps Confirm
        // disabled even with an address.
        List<string> screen = Run("type " + URL, "click MuteAudio", "key F9");
        Shows(screen, "MuteAudioKey: F9", "TurnOnOffOverlayKey: NONE", "[Confirm] (disabled)");
        // F5 was freed by the rebind above, but "type" cleared the address, so Confirm stays
        // disabled until it is typed again.
        Assert.Contains("[Confirm] (disabled)", Run("click TurnOnOffOverlay", "key F5", "type"));
        Assert.Contains("[Confirm]", Run("type " + URL));
    }

    [Fact]
    public void ConfirmShowsTheOverlayAndKeepsOnlyItsPrefs()
    {
        Environment.SetEnvironmentVariable("MONITOR_COUNT", "2");
        PlayerPrefs.SetString("Other", "dropped");
        Start();
        // Index 1 is the second monitor. The settings lines are gone, leaving exactly these three
        // lines.
        List<string> screen = Run("type " + URL, "select Audio 0", "select Monitor 1", "click MuteAudio", "key G", "click Confirm", "wait 0.1");
        Assert.Equal(new[] { "window: 1920x1080 full-screen, transparent, topmost, fitted to Monitor 2, hit test by Raycast",
            "Notification: ", $"web view: {URL}, muted, shown" }, screen);
        // Other prefs survive the confirm itself but are gone 0.5 s later, while the overlay's
        // settings are written back.
        Assert.True(PlayerPrefs.HasKey("Other"));
        Run("wait 0.5");
        Assert.False(PlayerPrefs.HasKey("Other"));
        Assert.Equal((URL, 0, 1, 1, "G", "F9"), (PlayerPrefs.GetString("URL"), PlayerPrefs.GetInt(SettingsPanel.ENABLE_APLLICATION_LEVEL_AUDIO_SETTING),
            PlayerPrefs.GetInt("MonitorIndex"), PlayerPrefs.GetInt("isMuted"), PlayerPrefs.GetString("MuteAudio"), PlayerPrefs.GetString("TurnOnOffOverlay")));
    }

    [Fact]
    public void OverlayHotkeysToggleMuteAndGoBackToSettings()
    {
        Overlay();
        // F9 fades the view out and leaves its sound alone. The notification is empty again after
        // two seconds.
        Shows(Run("key F9"), "Notification: Overlay Off", $"web view: {URL}, sound on, faded out");
        Assert.Contains("Notification: ", Run("wait 2"));
        Assert.Contains($"web view: {URL}, sound on, shown", Run("key F9"));
        Shows(Run("key F10"), "Notification: Sound Off", $"web view: {URL}, muted, shown");
        Assert.Equal(1, PlayerPrefs.GetInt("isMuted"));
        Assert.Contains("Notification: Sound On", Run("key F10"));
        // Set before F12, so the rebuilt form sees two monitors and shows an unlocked dropdown.
        Environment.SetEnvironmentVariable("MONITOR_COUNT", "2");
        List<string> screen = Run("key F12");
        Shows(screen, "window: 1920x1080 full-screen, hit test by Raycast", "Notification: ", "Monitor: Monitor 1",
            "[Confirm]", $"web view: {URL}, muted, faded out");
        Assert.Contains("window: 960x540 windowed, hit test by Raycast", Run("wait 0.1"));
    }

    [Fact]
    public void HotkeysDoNothingOnTheSettingsScreen()
    {
        List<string> screen = Start();
        // The whole screen is unchanged and no mute state is saved.
        Assert.Equal(screen, Run("key F9", "key F10", "key F12", "wait 0.1"));
        Assert.False(PlayerPrefs.HasKey("isMuted"));
    }

    [Fact]
    public void ConfirmAgainReusesTheViewForTheSameUrlOnly()
    {
        Overlay();
        // Single fails on zero or several views, so the later checks also prove no second view
        // exists.
        CanvasWebViewPrefab view = UnityEngine.Object.FindObjectsOfType<CanvasWebViewPrefab>().Single();
        // Still faded out 0.2 s after Confirm and shown 0.1 s later, in the same view.
        Assert.Contains($"web view: {URL}, muted, faded out", Run("key F12", "select Audio 1", "click Confirm", "wait 0.2"));
        Assert.Contains($"web view: {URL}, sound on, shown", Run("wait 0.1"));
        Assert.Same(view, UnityEngine.Object.FindObjectsOfType<CanvasWebViewPrefab>().Single());
        Assert.Contains("web view: https://example.org/other, sound on, shown", Run("key F12", "type https://example.org/other", "click Confirm", "wait 0.1"));
        // A new address gets a new view, and the old one is gone.
        Assert.NotSame(view, UnityEngine.Object.FindObjectsOfType<CanvasWebViewPrefab>().Single());
    }

    [Fact]
    public void LosingFocusOnTheOverlayMakesTheWindowTransparentAgain()
    {
        Overlay();
        UniWindowController window = UnityEngine.Object.FindObjectsOfType<UniWindowController>().Single();
        // Losing focus restores transparency and topmost on the overlay. On the settings screen
        // the window stays windowed and opaque.
        window.isTransparent = false;
        window.isTopmost = false;
        Assert.StartsWith("window: 1920x1080 full-screen, transparent, topmost", Run("focus off")[0]);
        Assert.Equal("window: 960x540 windowed, hit test by Raycast", Run("key F12", "wait 0.1", "focus off")[0]);
    }

    [Fact]
    public void NewerVersionOffersItsDownload()
    {
        // The temp file is served through a file URI. 1.10.0 must count as newer than 1.9.0, which
        // a text comparison would not give.
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "{\"version\":\"1.10.0\",\"downloadUrl\":\"https://example.com/download\"}");
        Environment.SetEnvironmentVariable("VERSION_URL", new Uri(file).AbsoluteUri);
        Shows(Start(), "Version: v.1.9.0", "UpdateText: New version avaliable: 1.10.0", "[Update]");
        Assert.Contains("Open URL: https://example.com/download", Printed("click Update"));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("1.9.0")]
    [InlineData("next")]
    public void NoUpdateWithoutANewerVersion(string version)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "{\"version\":\"" + version + "\",\"downloadUrl\":\"https://example.com/download\"}");
        // A null version leaves VERSION_URL unset. "1.9.0" is equal and "next" is not a version,
        // so none of the three offers an update.
        Environment.SetEnvironmentVariable("VERSION_URL", version == null ? null : new Uri(file).AbsoluteUri);
        Shows(Start(), "UpdateText: ", "[Update] (disabled)");
    }

    [Fact]
    public void LinksOpenAndCloseQuits()
    {
        Start();
        bool quit = false;
        Action quitting = () => quit = true;
        Application.quitting += quitting;
        string printed = Printed("click Discord", "click Dashboard", "click Close");
        // Application is static, so the handler is removed before a later test can quit.
        Application.quitting -= quitting;
        Assert.Contains("Open URL: https://example.com/discord", printed);
        Assert.Contains("Open URL: https://example.com/dashboard", printed);
        Assert.True(quit);
    }

    [Fact]
    public void BackgroundKeyboardRunsWithTheAppAndStopsWhenDisabled()
    {
        Start();
        Assert.True(RawInput.WorkInBackground);
        Assert.False(RawInput.InterceptMessages);
        // G binds while the component lives. Once it is destroyed, "key H" no longer reaches the
        // form, so G remains.
        Assert.Contains("MuteAudioKey: G", Run("click MuteAudio", "key G"));
        UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectsOfType<BackgroundKeyboard>().Single());
        Assert.Contains("MuteAudioKey: G", Run("click MuteAudio", "key H"));
    }
}
