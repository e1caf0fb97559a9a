/*
 * Handles a click on a collider-backed button by showing the optional frame, sharing the current
 * ScreenshotController texture with a fixed subject and body, and then raising OnShareClick.
 * Clicking the frame hides it again.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ShareButton : MonoBehaviour
{
    private const string subject = "НОВЫЙ РЕКОРД В ГОЛОДНЫХ КОПАХ";
    private const string body = "Зацени мой новый рекорд в Голодных копах! #голодныекопы \n Скачай: https://download.example/game";

    /// <summary>
    /// Static, so subscribers hear clicks from every ShareButton instance.
    /// </summary>
    public static event Action OnShareClick;

    [SerializeField]
    private GameObject picturePrefab;
    [SerializeField]
    private PolaroidFrame frame;

    void Start () 
    {
        if (frame != null)
        {
            UIEventListener.Get(frame.gameObject).onClick += onFrameClick;
        }
    }

    private void onFrameClick(GameObject go)
    {
        if (frame != null)
        {
            frame.SetActive(false);
        }
    }

    private void OnClick()
    {
        if (frame != null)
        {
            frame.SetActive(true);
        }

        ShareController.ShareScreenshot(ScreenshotController.instance.texture, picturePrefab, subject, body);

        if (OnShareClick != null)
        {
            OnShareClick();
        }
    }
}
