// Stand-in for the NGUI asset: AnimatedColor, copying an animated colour onto its widget each frame.
using UnityEngine;

public class AnimatedColor : MonoBehaviour
{
	public Color color = Color.white;

	void LateUpdate()
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.color = color;
	}
}
