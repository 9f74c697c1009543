/*
 * Relays the settings panel's confirm to onConfirmUrl subscribers with the URL, then hides the
 * panel and tells the window controller which monitor to fit; the monitor index is applied after
 * the subscribers have run.
 */
using System;
using UnityEngine;

public class SettingsManager : MonoBehaviour
{
    public Action<string> onConfirmUrl;

    [SerializeField] private SettingsPanel settingsPanel;
    [SerializeField] private Kirurobo.UniWindowController uniWindow;

    private void Awake()
    {
        settingsPanel.onClickConfirm += OnConfirmUrlAdress;
    }

    public void ShowSettingsPanel()
    {
        settingsPanel.CreateMonitorsDropdown();
        settingsPanel.gameObject.SetActive(true);
    }

    private void OnConfirmUrlAdress(string url, int monitorIndex)
    {
        onConfirmUrl?.Invoke(url);
        settingsPanel.gameObject.SetActive(false);
        uniWindow.monitorToFit = monitorIndex;
    }

    public bool IsAudioOff()
    {
        // Dropdown index 0 means the audio setting is off; the panel defaults it to 1.
        return settingsPanel.AudioDropdownValue() == 0;
    }

    private void OnDisable()
    {
        settingsPanel.onClickConfirm -= OnConfirmUrlAdress;
    }
}
