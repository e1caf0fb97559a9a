// Stand-in for the NGUI asset: UICamera, the UI event camera; Tap and Drag (stand-in only) deliver input.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;

	// Stand-in only: a tap on the target's own position, delivered only where NGUI would hit it.
	public static bool Tap(GameObject target)
	{
		if (!Hits(target)) return false;
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	// Stand-in only: press, drag by delta (UI units) and release, under the same conditions as Tap.
	public static bool Drag(GameObject target, Vector2 delta)
	{
		if (!Hits(target)) return false;
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	// Active, with an enabled collider whose world bounds hold the target's position
	// (ScreenInput blocks input by moving collider centres away).
	static bool Hits(GameObject target)
	{
		if (target == null || !target.activeInHierarchy) return false;
		UICamera eventCamera = FindObjectOfType<UICamera>();
		currentCamera = eventCamera != null ? eventCamera.GetComponent<Camera>() : Camera.main;
		foreach (Collider c in target.GetComponents<Collider>())
			if (c.enabled && c.bounds.Contains(target.transform.position)) return true;
		return false;
	}
}
