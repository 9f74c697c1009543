// Stand-in for Unity's UI package: buttons and images. No pointer is here: the start and the tests
// click a button through Click, which reaches the listeners only as a pointer click would.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        /// <summary>
        /// A click only reaches the listeners while the button is interactable and shown.
        /// </summary>
        public void Click()
        {
            if (interactable && gameObject.activeInHierarchy)
            {
                onClick.Invoke();
            }
        }
    }

    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
    }
}
