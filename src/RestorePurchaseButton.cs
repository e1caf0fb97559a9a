/*
 * Clicking the attached UIButton logs the click and asks InAppStore to restore purchases.
 */
using UnityEngine;

[RequireComponent (typeof(UIButton))]
public class RestorePurchaseButton : MonoBehaviour
{
	private void OnClick ()
	{
		Debug.LogWarning ("RestorePurchaseButton click!");
		InAppStore.RestorePurchases(); 
	}
}
