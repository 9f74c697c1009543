/*
 * Keeps the key bindings for three functions in PlayerPrefs, each stored under the function's name
 * with the key's name as value, for example MuteAudio mapped to F10. Clicking a binding button
 * enters a capture mode, and the next global key from OnKeyDown becomes that binding; outside
 * capture mode, a key matching a binding raises onFunctionKey. The list of bindable functions is
 * shared with SettingsPanel so its confirm button can require every function to be bound.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class ControlsSettings : MonoBehaviour
{
    public Action<Function> onFunctionKey;

    [SerializeField] private Color selectedButtonColor;
    [SerializeField] private Color defaultButtonColor;

    [SerializeField] private Button turnOnOffButton;
    [SerializeField] private Image turnOnOffButtonImage;
    [SerializeField] private TMP_Text turnOnOffKeyText;

    [SerializeField] private Button backToSettingsButton;
    [SerializeField] private Image backToSettingsButtonImage;
    [SerializeField] private TMP_Text backToSettingsKeyText;

    [SerializeField] private Button muteUnmuteButton;
    [SerializeField] private Image muteUnmuteButtonImage;
    [SerializeField] private TMP_Text muteUnmuteKeyText;

    [SerializeField] private Button resetButton;
    [SerializeField] private SettingsPanel settingsPanel;

    /// <summary>
    /// Function being rebound; None means no capture is in progress.
    /// </summary>
    private Function currentChangingKey;
    private List<Function> functionsList;

    private void Awake()
    {
        // Runs first so the panel has the list before its Start checks the bindings.
        CreateFunctionsList();
        currentChangingKey = Function.None;
        turnOnOffButton.onClick.AddListener(OnChangeTurnOnOffKey);
        muteUnmuteButton.onClick.AddListener(OnChangeMuteAudioKey);
        backToSettingsButton.onClick.AddListener(OnChangeBackToSettingsKey);
        resetButton.onClick.AddListener(OnResetButton);
        // Missing bindings are filled with defaults before the key texts are read.
        ValidateSavedKeys();
        UpdateAllInputFields();
    }

    public void OnKeyDown(string key)
    {
        if (currentChangingKey != Function.None)
        {
            // Clears any function already using this key, so a key drives at most one function.
            // Example: MuteAudio is F10 and the user rebinds TurnOnOffOverlay to F10; MuteAudio
            // becomes NONE, the next line stores F10 for the overlay, and confirm stays disabled
            // until MuteAudio is bound again. Pressing the key the function already had clears and
            // then restores it, leaving it unchanged.
            SetKeyToNoneIfAssigned(key);
            PlayerPrefs.SetString(currentChangingKey.ToString(), key);
            UpdateAllInputFields();
            currentChangingKey = Function.None;
            SetDefaultColorToButtons();
            settingsPanel.UpdateConfirmButton();
        }
        else
        {
            // Outside capture mode, a key with no binding is ignored.
            Function funcByKey = FunctionByKey(key);
            if (funcByKey != Function.None)
                onFunctionKey?.Invoke(funcByKey);
        }
    }

    private void OnChangeTurnOnOffKey()
    {
        SetDefaultColorToButtons();
        turnOnOffButtonImage.color = selectedButtonColor;
        currentChangingKey = Function.TurnOnOffOverlay;
    }

    private void OnChangeMuteAudioKey()
    {
        SetDefaultColorToButtons();
        muteUnmuteButtonImage.color = selectedButtonColor;
        currentChangingKey = Function.MuteAudio;
    }

    private void OnChangeBackToSettingsKey()
    {
        SetDefaultColorToButtons();
        backToSettingsButtonImage.color = selectedButtonColor;
        currentChangingKey = Function.BackToSettings;
    }

    private void SetDefaultColorToButtons()
    {
        backToSettingsButtonImage.color = defaultButtonColor;
        muteUnmuteButtonImage.color = defaultButtonColor;
        turnOnOffButtonImage.color = defaultButtonColor;
    }

    /// <summary>
    /// Reads each function's saved key in functionsList order and returns the first match, or None
    /// when no binding equals the key.
    /// </summary>
    private Function FunctionByKey(string key)
    {
        foreach (Function function in functionsList)
        {
            if (PlayerPrefs.GetString(function.ToString()) == key)
            {
                return function;
            }
        }
        return Function.None;
    }

    public void ValidateSavedKeys()
    {
        // Defaults are F9 for the overlay, F10 for mute and F12 for back; existing values,
        // including NONE, are kept.
        if (!PlayerPrefs.HasKey(Function.TurnOnOffOverlay.ToString()))
        {
            PlayerPrefs.SetString(Function.TurnOnOffOverlay.ToString(), KeyCode.F9.ToString());
        }
        if (!PlayerPrefs.HasKey(Function.MuteAudio.ToString()))
        {
            PlayerPrefs.SetString(Function.MuteAudio.ToString(), KeyCode.F10.ToString());
        }
        if (!PlayerPrefs.HasKey(Function.BackToSettings.ToString()))
        {
            PlayerPrefs.SetString(Function.BackToSettings.ToString(), KeyCode.F12.ToString());
        }
    }

    private void SetKeyToNoneIfAssigned(string key)
    {
        foreach (Function function in functionsList)
        {
            if (PlayerPrefs.GetString(function.ToString()) == key)
            {
                // NONE marks an unbound function; SettingsPanel disables confirm while any binding
                // holds it.
                PlayerPrefs.SetString(function.ToString(), "NONE");
            }
        }
    }

    public void UpdateAllInputFields()
    {
        turnOnOffKeyText.text = PlayerPrefs.GetString(Function.TurnOnOffOverlay.ToString());
        backToSettingsKeyText.text = PlayerPrefs.GetString(Function.BackToSettings.ToString());
        muteUnmuteKeyText.text = PlayerPrefs.GetString(Function.MuteAudio.ToString());
    }

    private void CreateFunctionsList()
    {
        functionsList = new List<Function>();
        functionsList.Add(Function.TurnOnOffOverlay);
        functionsList.Add(Function.BackToSettings);
        functionsList.Add(Function.MuteAudio);

        settingsPanel.SetFunctionsList(functionsList);
    }

    public void OnConfirmUrl()
    {
        currentChangingKey = Function.None;
        SetDefaultColorToButtons();
    }

    private void OnResetButton()
    {
        // Writes the three default keys over whatever is stored, then resets the panel's URL and
        // audio setting and sets the saved mute flag to unmuted.
        PlayerPrefs.SetString(Function.TurnOnOffOverlay.ToString(), KeyCode.F9.ToString());
        PlayerPrefs.SetString(Function.MuteAudio.ToString(), KeyCode.F10.ToString());
        PlayerPrefs.SetString(Function.BackToSettings.ToString(), KeyCode.F12.ToString());
        UpdateAllInputFields();
        settingsPanel.OnResetInputs();
        PlayerPrefs.SetInt("isMuted", 0);
    }

    public enum Function
    {
        /// <summary>
        /// Sentinel for no function; it is never in functionsList, so it cannot be bound or raised.
        /// </summary>
        None,
        TurnOnOffOverlay,
        MuteAudio,
        BackToSettings
    }
}
