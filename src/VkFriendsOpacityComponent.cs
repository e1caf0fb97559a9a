using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class VkFriendsOpacityComponent : MonoBehaviour
{
	private UIWidget uiWidget;
    private static int elementsCount = 10;
   
    
    /// <summary>
    /// With 10 elements one slot is 0.1, so fading near the bottom starts at 0.6 + 0.9 = 1.5.
    /// </summary>
    private static float oneElemntSize = 1f/elementsCount;
    private static float botStartPosition = 0.6f + oneElemntSize*(elementsCount - 1);

	void Start ()
	{
		uiWidget = GetComponent<UIWidget>();
	}


    void LateUpdate()
    {
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(this.transform);

        // Measured down from 0.5 in absolute bounds; below one slot from the top the alpha rises
        // from 0.25, e.g. 0.05 gives 0.75.
        float alpha = 0.5f - bounds.center.y;
        float res = 1;

        if (alpha < oneElemntSize)
        {
            res = alpha/oneElemntSize + 0.25f;
        }

        if (alpha > botStartPosition)
        {
            res = 1f - (alpha - botStartPosition) / oneElemntSize;
        }

        uiWidget.alpha = Mathf.Clamp(res, 0, 1);
    }

}
