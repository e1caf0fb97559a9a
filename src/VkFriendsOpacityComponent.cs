/*
 * Fades a list row by its vertical position in each LateUpdate, using the widget's absolute
 * bounds, and leaves it opaque between the two fade bands.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class VkFriendsOpacityComponent : MonoBehaviour
{
	private UIWidget uiWidget;
    private static int elementsCount = 10;
   
    
    private static float oneElementSize = 1f/elementsCount;
    /// <summary>
    /// With 10 elements the band size is 0.1 and the bottom fade starts at 0.6 + 0.9 = 1.5; realY
    /// 0.05 gives alpha 0.75, and 1.55 gives 0.5.
    /// </summary>
    private static float botStartPosition = 0.6f + oneElementSize*(elementsCount - 1);

	void Start ()
	{
		uiWidget = GetComponent<UIWidget>();
	}


    void LateUpdate()
    {
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(this.transform);

        float realY = 0.5f - bounds.center.y;
        float alpha = 1;

        if (realY < oneElementSize)
        {
            alpha = realY/oneElementSize + 0.25f;
        }

        if (realY > botStartPosition)
        {
            alpha = 1f - (realY - botStartPosition) / oneElementSize;
        }

        uiWidget.alpha = Mathf.Clamp(alpha, 0, 1);
    }

}
