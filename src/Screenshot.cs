/*
 * Captures a screen rectangle into a new ARGB32 Texture2D. TakeScreenshot stores one callback and
 * starts a coroutine that waits for end of frame, reads the pixels, waits a fixed step and passes
 * the texture to the callback. A second call before the first finishes replaces the stored
 * callback.
 */
using UnityEngine;
using System.Collections;

public static class Screenshot {

	private static bool hasAccess;
	private static System.Action<Texture> callback;

	public static Texture2D GetScreenshot ( Rect screenRect) {
		// Fractional sizes round up, so a rect 100.5 wide gives 101 pixels.
		int screenshotW = Mathf.CeilToInt(screenRect.width);
		int screenshotH = Mathf.CeilToInt(screenRect.height);
		Texture2D screenshot = new Texture2D(screenshotW, screenshotH, TextureFormat.ARGB32, false);
		// ReadPixels copies from the active render target, which is why takeScreenshotAndSave
		// waits for end of frame first.
		screenshot.ReadPixels( screenRect, 0, 0 );
		screenshot.Apply();
		return screenshot;
	}
	
	public static void TakeScreenshot (Rect screenRect, System.Action<Texture> callback = null ) {
		Screenshot.callback = callback;
		CoroutineStarter.StartCoroutine(takeScreenshotAndSave(screenRect));
	}

	static IEnumerator takeScreenshotAndSave ( Rect screenshotRect ) {
		yield return new WaitForEndOfFrame();
		var texture = GetScreenshot(screenshotRect);
		yield return new WaitForFixedUpdate();
		NotifyResultAndClearCallback(texture);
	}

	static void NotifyResultAndClearCallback ( Texture texture ) {
		if (callback != null) {
			callback.Invoke(texture);
			callback = null;
		} else {
			// With no callback to take ownership, the texture is destroyed.
			Object.Destroy(texture);
		}
	}
}
