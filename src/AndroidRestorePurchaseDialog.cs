/*
 * Listens for the store's restore-transactions result for as long as this component lives. When
 * the user started the restore, it shows a native dialog with the success or failure message and a
 * single OK button; the second button is left out by passing an empty label.
 */
using Soomla.Store;
using UnityEngine;

public class AndroidRestorePurchaseDialog : MonoBehaviour
{
	[SerializeField]
	private string messageTitleOk = string.Empty;
	[SerializeField]
	private string messageTitleFail = string.Empty;
	[SerializeField]
	private string messageOkButton = "OK";

	private void Start()
    {
		StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
    }
    
    private void OnDestroy()
    {
        StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
    }

	private void OnRestoreTransactionsFinished(bool success)
	{
		if (InAppStore.isCallForRestorePurchaseByUser)
		{
			Show (success ? messageTitleOk : messageTitleFail);
		}
	}
    
	public void Show(string msg)
	{
		if (AndroidApplicationDialog.isVisible)
		{
			return;
		}

		AndroidApplicationDialog.Show(msg, messageOkButton, string.Empty);
	}
}
