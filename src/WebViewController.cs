/*
 * Creates and controls the web view shown in overlay mode. Init reuses the current view when the
 * URL is unchanged and shows it again after 0.3 seconds; otherwise it builds a new view, and once
 * that view is initialized it loads the URL with input disabled and makes the window transparent.
 * The saved isMuted flag holds the mute state that ChangeAudioMute toggles, and short notices
 * report each mute or overlay change.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vuplex.WebView;

public class WebViewController : MonoBehaviour
{
    private const string IS_MUTED = "isMuted";
    private const string SOUND_ON = "Sound On";
    private const string SOUND_OFF = "Sound Off";
    private const string OVERLAY_ON = "Overlay On";
    private const string OVERLAY_OFF = "Overlay Off";

    [SerializeField] private Canvas canvas;
    [SerializeField] private CanvasWebViewPrefab canvasWebViewPrefab;
    [SerializeField] private Transform webViewParent;
    [SerializeField] private TMP_Text notificationText;

    private TransparentWindow transparentWindowRef;
    private CanvasWebViewPrefab webView;
    private FadeControll webFade;
    private IWithMutableAudio mutableWebView;
    /// <summary>
    /// Last URL passed to Init; it is null before the first call, so the first Init always builds a
    /// view.
    /// </summary>
    private string url;
    private Coroutine notificationCoroutine;

    private void Awake()
    {
        Web.SetAutoplayEnabled(true);
    }

    public void Init(string url, TransparentWindow transparentWindow, bool muted)
    {
        bool urlChanged = this.url != url;
        this.url = url;
        notificationText.gameObject.SetActive(true);

        if (webView != null && !urlChanged)
        {
            // Same URL: the existing page is kept and only made visible and muted or unmuted
            // again, without reloading.
            StartCoroutine(DelayShowSameUrl(()=> 
            {
                webFade.SetAlpha(true);
                SetAudioMuted(muted);
            }));
        }
        else
        {
            InstantiateWebView();
            OnWebViewInitialized(url, muted);
        }
        // Stored here and read by OnWebViewInitialized after its await.
        transparentWindowRef = transparentWindow;
    }

    private IEnumerator DelayShowSameUrl(System.Action action)
    {
        yield return new WaitForSeconds(0.3f);

        action?.Invoke();
    }

    private void InstantiateWebView()
    {
        // A previous view is destroyed before the new one replaces the field.
        if (webView != null)
        {
            webView.Destroy();
        }
        webView = CanvasWebViewPrefab.Instantiate();
        webFade = webView.GetComponent<FadeControll>();
        webFade.SetAlpha(true);
        // Setting transform.parent keeps the world placement, so the next lines stretch the view
        // to fill the parent with zero offsets and reset its scale.
        webView.transform.parent = webViewParent.transform;
        RectTransform rt = (RectTransform)webView.transform;
        rt.anchoredPosition3D = Vector3.zero;
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;
        webView.transform.localScale = Vector3.one;
    }

    private async void OnWebViewInitialized(string url, bool muted)
    {
        // Everything below needs the initialized view, and the cast throws if the view does not
        // support audio muting.
        await webView.WaitUntilInitialized();
        mutableWebView = (IWithMutableAudio)webView.WebView;
        SetAudioMuted(muted);
        LoadUrl(url);
        webView.KeyboardEnabled = false;
        webView.DragMode = DragMode.Disabled;
        webView.WebView.SetDefaultBackgroundEnabled(false);
        webView.ClickingEnabled = false;
        webView.HoveringEnabled = false;
        webView.ScrollingEnabled = false;
        webView.Resolution = 2f;
        transparentWindowRef.MakeWindowTransparent();
    }

    public void SetClickable()
    {
        webView.ClickingEnabled = true;
        webView.HoveringEnabled = true;
        webView.ScrollingEnabled = true;
    }

    /// <summary>
    /// Needs mutableWebView, which is set only after the view is initialized.
    /// </summary>
    public void SetAudioMuted(bool isMuted)
    {
        if (isMuted)
        {
            PlayerPrefs.SetInt(IS_MUTED, 1);
        }
        else
        {
            PlayerPrefs.SetInt(IS_MUTED, 0);
        }
        mutableWebView.SetAudioMuted(isMuted);
    }

    public void ChangeAudioMute()
    {
        bool isMuted = false;
        if (PlayerPrefs.HasKey(IS_MUTED))
        {
            // Toggles the saved state: 0 becomes muted and 1 becomes unmuted; with no saved value
            // the result is unmuted.
            isMuted = PlayerPrefs.GetInt(IS_MUTED) == 0 ? true : false;
        }
        else
        {
            isMuted = false;
        }
        SetAudioMuted(isMuted);       
        ShowNotification(isMuted ? SOUND_OFF : SOUND_ON);
    }

    private void ShowNotification(string title)
    {
        // Stops only the earlier notification timer, so a new message is not cleared early and a
        // pending delayed show still runs.
        if (notificationCoroutine != null)
        {
            StopCoroutine(notificationCoroutine);
        }
        notificationCoroutine = StartCoroutine(ShowNotificationCoroutine(title));
    }

    private IEnumerator ShowNotificationCoroutine(string title)
    {       
        notificationText.text = title;

        yield return new WaitForSeconds(2);

        notificationText.text = string.Empty;
    }

    private void LoadUrl(string url)
    {
        Debug.Log("Loading url");
        webView.WebView.LoadUrl(url);
    }

    public void HideWebView()
    {
        // Cancels a pending delayed show and the notification timer.
        StopAllCoroutines();
        notificationText.text = string.Empty;
        webFade.SetAlpha(false);
        // Mutes the page directly, without changing the saved isMuted flag.
        mutableWebView.SetAudioMuted(true);
    }

    public void TurnOnOffOverlay()
    {
        // Flips the visibility and reports the new state for two seconds.
        webFade.SetAlpha(!webFade.isShowed);

        ShowNotification(webFade.isShowed ? OVERLAY_ON : OVERLAY_OFF);
    }
}
