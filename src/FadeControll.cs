/*
 * Shows or hides a set of images by setting their alpha to 1 or 0 while keeping their colour, and
 * remembers the last state in isShowed.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeControll : MonoBehaviour
{
    [SerializeField] private RawImage[] images;

    public bool isShowed { get; private set; }

    public void SetAlpha(bool show)
    {
        isShowed = show;

        foreach (RawImage image in images)
        {
            Color color = image.color;
            image.color = new Color(color.r, color.g, color.b, show ? 1f : 0f);
        }
    }
}
