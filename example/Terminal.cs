using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Kirurobo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityRawInput;
using Vuplex.WebView;

/// <summary>
/// The engine's input and output on a terminal: one command a line, each followed by a frame, and
/// what the screen shows, as lines.
/// </summary>
public static class Terminal
{
    public const string COMMANDS = "Commands: type TEXT, click NAME, select NAME INDEX, key NAME, focus on|off, wait SECONDS";

    private static List<string> shown = new List<string>();

    public static void Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        string[] arguments = argument.Split(' ');
        switch (words[0])
        {
            case "type":
                Use<TMP_InputField>("Url", field => field.text = argument);
                break;
            case "click":
                Use<Button>(argument, button => button.Click());
                break;
            case "select":
                Use<TMP_Dropdown>(arguments[0], dropdown => dropdown.value = int.Parse(arguments[1]));
                break;
            case "key":
                RawInput.Press(Enum.Parse<RawKey>(argument, true));
                break;
            case "focus":
                Player.Focus(argument == "on");
                break;
            case "wait":
                Player.RunFor(double.Parse(argument, CultureInfo.InvariantCulture));
                break;
            default:
                Console.WriteLine(COMMANDS);
                return;
        }
        Player.Frame();
    }

    /// <summary>
    /// A user reaches only what is shown and interactable.
    /// </summary>
    private static void Use<T>(string name, Action<T> action) where T : Selectable
    {
        T target = GameObject.Find(name)?.GetComponent<T>();
        if (target != null && target.interactable)
        {
            action(target);
        }
        else
        {
            Console.WriteLine("Nothing to use named " + name);
        }
    }

    public static List<string> Screen()
    {
        UniWindowController window = UnityEngine.Object.FindObjectsOfType<UniWindowController>().Single();
        List<string> lines = new List<string>
        {
            $"window: {UnityEngine.Screen.width}x{UnityEngine.Screen.height} {(UnityEngine.Screen.fullScreen ? "full-screen" : "windowed")}"
                + (window.isTransparent ? ", transparent" : "") + (window.isTopmost ? ", topmost" : "")
                + (window.shouldFitMonitor ? $", fitted to Monitor {window.monitorToFit + 1}" : "")
                + (window.isHitTestEnabled ? $", hit test by {window.hitTestType}" : "")
        };
        foreach (MonoBehaviour element in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            string disabled = element is Selectable selectable && !selectable.interactable ? " (disabled)" : "";
            switch (element)
            {
                case TMP_Text text:
                    lines.Add($"{element.name}: {text.text.Replace('\n', ' ')}");
                    break;
                case TMP_InputField field:
                    lines.Add($"{element.name}: \"{field.text}\"{disabled}");
                    break;
                case TMP_Dropdown dropdown:
                    lines.Add($"{element.name}: {dropdown.options.ElementAtOrDefault(dropdown.value)?.text}{disabled}");
                    break;
                case Button button:
                    bool highlighted = button.GetComponent<Image>()?.color.Equals(Scene.selectedButtonColor) == true;
                    lines.Add($"[{element.name}]{(highlighted ? " highlighted" : "")}{disabled}");
                    break;
                case CanvasWebViewPrefab view:
                    StandInWebView page = view.WebView as StandInWebView;
                    lines.Add(page == null ? "web view: starting" : $"web view: {page.Url}, {(page.Muted ? "muted" : "sound on")}, "
                        + (view.GetComponent<RawImage>().color.a > 0 ? "shown" : "faded out"));
                    break;
            }
        }
        return lines;
    }

    /// <summary>
    /// Prints the lines that changed since the last call: "+" shown now, "-" gone.
    /// </summary>
    public static void Show()
    {
        List<string> lines = Screen();
        shown.Except(lines).ToList().ForEach(line => Console.WriteLine("- " + line));
        lines.Except(shown).ToList().ForEach(line => Console.WriteLine("+ " + line));
        shown = lines;
    }
}
