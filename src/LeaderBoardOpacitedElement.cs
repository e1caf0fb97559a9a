/*
 * Fades a widget each frame by where its world-space centre sits in a band of 15 slots. The widget
 * fades in over the top slot and fades out over the bottom slot.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class LeaderBoardOpacitedElement: MonoBehaviour
{

    private UIWidget uiWidget;
    private static int elementsCount = 15;
    private static float oneElementSize = 1f/elementsCount;
    private static float botStartPosition = oneElementSize * (elementsCount - 1);

    void Start()
    {
        uiWidget = GetComponent<UIWidget>();
    }

    void LateUpdate()
    {
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);

        // With the band centred at 0, a centre at y 0.5 gives realY 0, and the top slot is realY
        // below 1/15. There alpha ramps up from 0.25 and is clamped to 1.
        var realY = 0.5f - bounds.center.y;
        float alpha = 1;

        if (realY < oneElementSize)
        {
            alpha = realY / oneElementSize + 0.25f;
        }

        if (realY > botStartPosition)
        {
            // Bottom slot starts at 14/15 (about 0.933). For example, realY 0.98 gives 1 -
            // 0.0467/0.0667 = 0.3 alpha, which reaches 0 at realY 1.
            alpha = 1 - (realY - botStartPosition) / oneElementSize;
        }

        uiWidget.alpha = Mathf.Clamp(alpha, 0, 1);
    }
}
