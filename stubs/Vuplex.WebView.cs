// Stand-in for the web view (Vuplex's 3D WebView). No browser runs here: a view keeps the URL that
// it was told to load and whether it is muted, for the start to show.
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Vuplex.WebView
{
    public enum DragMode
    {
        DragToScroll,
        DragWithinPage,
        Disabled
    }

    public interface IWebView
    {
        string Url { get; }

        void LoadUrl(string url);

        void SetDefaultBackgroundEnabled(bool enabled);
    }

    public interface IWithMutableAudio
    {
        void SetAudioMuted(bool muted);
    }

    public static class Web
    {
        /// <summary>
        /// No page plays anything here, so there is nothing to allow.
        /// </summary>
        public static void SetAutoplayEnabled(bool enabled)
        {
        }
    }

    public class StandInWebView : IWebView, IWithMutableAudio
    {
        public string Url { get; private set; }

        public bool Muted { get; private set; }

        public void LoadUrl(string url)
        {
            Url = url;
        }

        public void SetDefaultBackgroundEnabled(bool enabled)
        {
        }

        public void SetAudioMuted(bool muted)
        {
            Muted = muted;
        }
    }

    public class CanvasWebViewPrefab : MonoBehaviour
    {
        /// <summary>
        /// Adds to a new view what the CanvasWebViewPrefab resource holds in the Unity project; the
        /// scene sets it.
        /// </summary>
        public static Action<GameObject> resource;

        public IWebView WebView { get; private set; }

        public bool KeyboardEnabled { get; set; } = true;

        public DragMode DragMode { get; set; }

        public bool ClickingEnabled { get; set; } = true;

        public bool HoveringEnabled { get; set; } = true;

        public bool ScrollingEnabled { get; set; } = true;

        public float Resolution { get; set; } = 1f;

        /// <summary>
        /// A new view on a UI object with its RawImage, filled from the resource before it wakes.
        /// </summary>
        public static CanvasWebViewPrefab Instantiate()
        {
            GameObject gameObject = new GameObject("CanvasWebViewPrefab", typeof(RectTransform));
            gameObject.SetActive(false);
            gameObject.AddComponent<RawImage>();
            CanvasWebViewPrefab view = gameObject.AddComponent<CanvasWebViewPrefab>();
            resource?.Invoke(gameObject);
            gameObject.SetActive(true);
            return view;
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Completes in a later frame, on the main loop.
        /// </summary>
        public Task WaitUntilInitialized()
        {
            TaskCompletionSource initialized = new TaskCompletionSource();
            SynchronizationContext.Current.Post(_ =>
            {
                WebView ??= new StandInWebView();
                initialized.TrySetResult();
            }, null);
            return initialized.Task;
        }
    }
}
