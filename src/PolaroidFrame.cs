/*
 * Shows a framed screenshot next to the player's top score. SetActive(true) attaches frameTexture
 * to ScreenshotController and fills the score label, while SetActive(false) clears the texture and
 * hides the frame. The static isShowScreenshot flag is shared by every frame, so while one is
 * shown, a further SetActive(true) returns at once.
 */
using UnityEngine;

public class PolaroidFrame : MonoBehaviour {

	[SerializeField] private UILabel scoreTxt;
	[SerializeField] private bool showOnEnable;
	[SerializeField] private UITexture frameTexture;
	public static bool isShowScreenshot;

	void OnEnable () {
		if (showOnEnable)
			SetActive(true);
	}

	void OnDisable () {
		// Disabling clears the shared flag and detaches, letting ScreenshotController drop its
		// copy when no frame remains.
		isShowScreenshot = false;
		if (ScreenshotController.instance != null)
			ScreenshotController.instance.Detach(frameTexture);
	}

	public void SetActive ( bool active ) {
		if (active) {
			if (isShowScreenshot) {
				return;
			}
			isShowScreenshot = true;
			ScreenshotController.instance.Attach(frameTexture);
			scoreTxt.text = PlayerProfile.instance.TopScore.ToString();
			gameObject.SetActive(true);
		} else {
			isShowScreenshot = false;
			frameTexture.mainTexture = null;
			gameObject.SetActive(false);
		}
	}
}
