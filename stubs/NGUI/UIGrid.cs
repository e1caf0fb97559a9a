// Stand-in for the NGUI asset: UIGrid, laying its children out in a row of cellWidth steps.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).localPosition = new Vector3(i * cellWidth, 0f, 0f);
	}
}
