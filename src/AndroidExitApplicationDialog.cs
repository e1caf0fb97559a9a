/*
 * Shows the native yes/no dialog when Escape, the Android back key, is pressed on a screen that
 * has no back button of its own and is not GameplayScreen. Only a Yes answer quits the
 * application.
 */
using UnityEngine;

public class AndroidExitApplicationDialog : MonoBehaviour
{
	[SerializeField]
	private string messageTitle = string.Empty;
	[SerializeField]
	private string messageYes = "Yes";
	[SerializeField]
	private string messageNo = "No";

	private ScreenController screenController;

	private void Start()
	{
		screenController = ScreenController.instance;
	}

	public void Show()
	{
		if (AndroidApplicationDialog.isVisible)
		{
			return;
		}

		// Cancelling the dialog is reported as No, so it simply closes.
		AndroidApplicationDialog.Show(messageTitle, messageYes, messageNo, onResult);
	}

	private void onResult(AndroidApplicationDialog.Result result)
	{
		if (result == AndroidApplicationDialog.Result.Yes)
			Application.Quit();
	}
	
	private void Update()
	{
		IScreen currentScreen = screenController.currentScreen;
		if (currentScreen != null && !currentScreen.showBackButton && currentScreen.name != "GameplayScreen")
		{
			if (Input.GetKeyDown(KeyCode.Escape))
				Show();
		}
	}
}
