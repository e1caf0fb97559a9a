/*
 * Shares a screenshot of just the screen area covered by a chosen widget. A click computes that
 * area in pixels and requests the capture. The texture is then handed to ShareController with a
 * fixed subject and body.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class ShareNewCarButton : MonoBehaviour
{
    private const string subject = "НОВАЯ ТАЧКА В ГОЛОДНЫХ КОПАХ";
    private const string body = "Зацени мою новую тачку в Голодных копах! #голодныекопы \n Скачай: https://download.example/game ";

    [SerializeField]
    private Transform widgetForScreenshot;
	
	[SerializeField]
	private GameObject picturePrefab;
    
    private void OnClick()
    {        
        var rect = GetRectByTransform(widgetForScreenshot);
        Screenshot.TakeScreenshot(rect, onScreenshotReady);
    }


    private void onScreenshotReady(Texture texture)
    {
        ShareController.ShareScreenshot(texture, picturePrefab, subject, body);
        // Destroyed right after the call, so ShareController has to be done with the texture by
        // the time it returns.
        DestroyImmediate(texture);
    }	
	
	private static Rect GetRectByTransform(Transform trans)
	{		
		Vector3 minPos = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 maxPos = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		
		// The transform must carry a UIWidget; its four world corners give the box to capture.
		UIWidget widget = trans.GetComponent<UIWidget>();
		
		Vector3[] widgetCorners = widget.worldCorners;
		
		for (int i=0; i<4; i++)
		{
			var corner = widgetCorners[i];
			
			maxPos = Vector3.Max(corner, maxPos);
            minPos = Vector3.Min(corner, minPos);
		}
		
		
		// Starting at min with zero size and encapsulating max yields the corner-to-corner box;
		// converting it through the current UI camera gives pixels measured from the screen's
		// bottom-left corner.
		Bounds bounds = new Bounds(minPos, Vector3.zero);
        bounds.Encapsulate(maxPos);
		
		Camera uiCam = UICamera.currentCamera;
		var minPoint = uiCam.WorldToScreenPoint(bounds.min);
		var maxPoint = uiCam.WorldToScreenPoint(bounds.max);
		
		var x = minPoint.x;
		var y = minPoint.y;
		
		var width = maxPoint.x - minPoint.x;
		var height = maxPoint.y - minPoint.y;
		
		return new Rect(x, y, width, height);
	}		
}
