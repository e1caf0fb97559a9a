// Stand-in for the NGUI asset: UIPanel, a group of widgets with its own alpha and draw depth.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
}
