/*
 * Shows the app version and checks a remote JSON document for a newer one, and offers its download
 * link when the remote version is higher. Any download, parse or compare failure hides the notice
 * and disables the button.
 */
using System;
using System.Net;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VersionValidate : MonoBehaviour
{
    private const string NEW_VERSION = "New version\navaliable:";

    [SerializeField] private TMP_Text projectVersion;
    [SerializeField] private TMP_Text avaliableUpdateText;
    [SerializeField] private Button buttonToUpdate;
    [SerializeField] private string url;

    private void Awake()
    {
        projectVersion.text = "v." + Application.version;
        // Clears earlier listeners so only the one added below opens a link.
        buttonToUpdate.onClick.RemoveAllListeners();

        try
        {
            using WebClient webClient = new WebClient();
            string jsonString = webClient.DownloadString(url);
            VersionData data = JsonUtility.FromJson<VersionData>(jsonString);
            // Compares the versions as numbers, so "1.10" is newer than "1.9"; one that does not
            // parse throws and is handled below.
            int versionCompared = Version.Parse(Application.version).CompareTo(Version.Parse(data.version));
            // Example: app 1.2 and remote 1.3 give a negative result, so NEW_VERSION followed by
            // 1.3 is shown and the button is enabled; an equal or older remote version leaves the
            // text empty and the button disabled.
            avaliableUpdateText.text = versionCompared < 0 ? NEW_VERSION + " " + data.version : string.Empty;
            buttonToUpdate.onClick.AddListener(() =>
            {
                Application.OpenURL(data.downloadUrl);
            }
            );
            buttonToUpdate.interactable = versionCompared < 0;          
        }
        catch (Exception)
        {
            avaliableUpdateText.text = string.Empty;
            buttonToUpdate.interactable = false;
        }    
    }
}
