/*
 * Drives the settings form, made up of the URL field, audio setting dropdown, monitor picker and
 * link buttons, and saves each choice in PlayerPrefs. Awake restores saved values, and Start fills
 * the monitor list and decides whether confirm is allowed, which needs a URL and a key for every
 * function from ControlsSettings. Confirm saves the form and passes the URL and monitor index to
 * onClickConfirm. ClearPrefsFromResolution wipes PlayerPrefs but keeps this form's values, the key
 * bindings and the mute flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using Kirurobo;
using System.Linq;

public class SettingsPanel : MonoBehaviour
{
    private const string URL = "URL";
    public const string ENABLE_APLLICATION_LEVEL_AUDIO_SETTING = "EnableApplicationLevelAudioSetting";
    private const string MONITOR_INDEX = "MonitorIndex";
    private const string MONITOR = "Monitor";

    public Action<string, int> onClickConfirm;

    [SerializeField] TMP_InputField urlInputField;
    [SerializeField] Button confirmButton;
    [SerializeField] Button closeButton;
    [SerializeField] TMP_Dropdown enableApplicationLevelAudioDropdown;
    [SerializeField] TMP_Dropdown monitorsDropdown;

    [SerializeField] private Button visitDiscordButton;
    [SerializeField] private string discordUrl;
    [SerializeField] private Button visitDashboardButton;
    [SerializeField] private string dashboardURL;
   

    /// <summary>
    /// Set by ControlsSettings through SetFunctionsList; until then UpdateConfirmButton skips the
    /// binding check.
    /// </summary>
    private List<ControlsSettings.Function> functionsList;

    private void Awake()
    {
        confirmButton.onClick.AddListener(OnClickConfirmButton);
        closeButton.onClick.AddListener(OnClickCloseButton);
        visitDiscordButton.onClick.AddListener(OnClickVisitDiscord);
        visitDashboardButton.onClick.AddListener(OnClickVisitDashboard);
        urlInputField.onValueChanged.AddListener(OnValueChangedInputField);

        if (PlayerPrefs.HasKey(URL))
        {
            urlInputField.text = PlayerPrefs.GetString(URL);
        }
        if (PlayerPrefs.HasKey(ENABLE_APLLICATION_LEVEL_AUDIO_SETTING))
        {
            enableApplicationLevelAudioDropdown.value = PlayerPrefs.GetInt(ENABLE_APLLICATION_LEVEL_AUDIO_SETTING);
        }
        else
        {
            // Without a saved value the audio dropdown starts at index 1, which
            // SettingsManager.IsAudioOff reads as not off.
            enableApplicationLevelAudioDropdown.value = 1;
        }
    }

    private void Start()
    {
        CreateMonitorsDropdown();
        UpdateConfirmButton();
    }

    public void UpdateConfirmButton()
    {
        bool allSettingsSelected = true;
        if (urlInputField.text == "")
        {
            allSettingsSelected = false;
        }

        // A null or empty list leaves only the URL field to test.
        if (functionsList != null && functionsList.Count > 0)
        {
            foreach (ControlsSettings.Function function in functionsList)
            {
                // A single function stored as NONE is enough to disable confirm.
                if (PlayerPrefs.GetString(function.ToString()) == "NONE")
                {
                    allSettingsSelected = false;
                    break;
                }
            }
        }

        confirmButton.interactable = allSettingsSelected;
    }

    public void SetFunctionsList(List<ControlsSettings.Function> functionsList)
    {
        this.functionsList = functionsList;
    }

    public void OnResetInputs()
    {
        PlayerPrefs.SetString(URL, string.Empty);
        urlInputField.text = PlayerPrefs.GetString(URL);
        PlayerPrefs.SetInt(ENABLE_APLLICATION_LEVEL_AUDIO_SETTING, 1);
        enableApplicationLevelAudioDropdown.value = 1;
    }

    public void CreateMonitorsDropdown()
    {
        monitorsDropdown.ClearOptions();
        List<TMP_Dropdown.OptionData> _options = new List<TMP_Dropdown.OptionData>();

        // One option per monitor, numbered from 1: with two monitors the texts are Monitor 1 and
        // Monitor 2, at indexes 0 and 1.
        for (int i = 0; i < UniWindowController.GetMonitorCount(); i++)
        {
            _options.Add(new TMP_Dropdown.OptionData { text = string.Format("{0} {1}", MONITOR, i + 1) });
        }
        monitorsDropdown.AddOptions(_options);

        // A saved index at or beyond the current monitor count falls back to 0; for example, index
        // 2 saved when only two monitors remain selects Monitor 1.
        if (PlayerPrefs.HasKey(MONITOR_INDEX) && PlayerPrefs.GetInt(MONITOR_INDEX) < _options.Count)
        {
            monitorsDropdown.value = PlayerPrefs.GetInt(MONITOR_INDEX);
        }
        else
        {
            monitorsDropdown.value = 0;
        }

        // With a single monitor there is nothing to choose, so the dropdown is locked.
        monitorsDropdown.interactable = _options.Count > 1;
    }

    private void OnClickConfirmButton()
    {
        Debug.Log("URL: " + urlInputField.text);
        // All three values are saved before the event fires, so listeners already find them in
        // PlayerPrefs.
        PlayerPrefs.SetString(URL, urlInputField.text);
        PlayerPrefs.SetInt(MONITOR_INDEX, monitorsDropdown.value);
        PlayerPrefs.SetInt(ENABLE_APLLICATION_LEVEL_AUDIO_SETTING, enableApplicationLevelAudioDropdown.value);
        onClickConfirm?.Invoke(urlInputField.text, monitorsDropdown.value);
    }

    private void OnClickCloseButton()
    {
        Debug.Log("Application quit");
        Application.Quit();
    }

    private void OnClickVisitDiscord()
    {
        Application.OpenURL(discordUrl);
    }

    private void OnClickVisitDashboard()
    {
        Application.OpenURL(dashboardURL);
    }

    private void OnValueChangedInputField(string url)
    {
        UpdateConfirmButton();
    }

    public int AudioDropdownValue()
    {
        return enableApplicationLevelAudioDropdown.value;
    }

    /// <summary>
    /// Snapshots the kept keys, deletes every PlayerPrefs entry, then writes the snapshot back, so
    /// any other stored key is dropped.
    /// </summary>
    public static void ClearPrefsFromResolution()
    {
        Dictionary<string, string> functionAndKeyDictionary = new Dictionary<string, string>();
        // Enum.GetNames includes None, so a None entry is also written back, as an empty string
        // when it was never set.
        string[] names = Enum.GetNames(typeof(ControlsSettings.Function));

        foreach (string name in names)
        {
            functionAndKeyDictionary.Add(name, PlayerPrefs.GetString(name));
        }
        // Values missing before the wipe come back as empty strings or 0, so each kept key exists
        // afterwards.
        string URL = PlayerPrefs.GetString(SettingsPanel.URL);
        int enableApplicationLevelAudioSetting = PlayerPrefs.GetInt(SettingsPanel.ENABLE_APLLICATION_LEVEL_AUDIO_SETTING);
        int monitorIndex = PlayerPrefs.GetInt(SettingsPanel.MONITOR_INDEX);
        int isMuted = PlayerPrefs.GetInt("isMuted");
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString(SettingsPanel.URL, URL);
        PlayerPrefs.SetInt(SettingsPanel.ENABLE_APLLICATION_LEVEL_AUDIO_SETTING, enableApplicationLevelAudioSetting);
        PlayerPrefs.SetInt(SettingsPanel.MONITOR_INDEX, monitorIndex);
        PlayerPrefs.SetInt("isMuted", isMuted);

        foreach(KeyValuePair<string, string> entry in functionAndKeyDictionary)
        {
            PlayerPrefs.SetString(entry.Key, entry.Value);
        }
    }
}
