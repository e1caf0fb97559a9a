using System;
using UnityEngine;

public static class AndroidApplicationDialog
{
	public enum Result
	{
		Yes,
		No
	}

	public static bool isVisible
	{
		get;
		private set;
	}

	public static void Show (string messageTitle, string messageYes = "", string messageNo = "", Action<Result> onResult = null)
	{
		if (isVisible)
		{
			return;
		}
		isVisible = true;

		onResultCached = onResult;

		showDialog (messageTitle, messageYes, messageNo);
	}

	private static event Action<Result> onResultCached;

	private static void ReportButton(Result result)
	{
		isVisible = false;

		if (onResultCached != null)
		{
			onResultCached(result);
			onResultCached = null;
		}
	}

	#if !UNITY_ANDROID || UNITY_EDITOR
	private static void showDialog(string messageTitle, string messageYes = "", string messageNo = "", bool cancelable = true)
	{
		Debug.LogWarning ("AndroidApplicationDialog.showDialog: No Android Platform");
	}
	#else
	private static void showDialog(string messageTitle, string messageYes = "", string messageNo = "", bool cancelable = true)
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		
		activity.Call ("runOnUiThread", new AndroidJavaRunnable (() => {
			AndroidJavaObject Builder = new AndroidJavaObject ("android/app/AlertDialog$Builder", activity);
			Builder.Call<AndroidJavaObject> ("setMessage", messageTitle);
			Builder.Call<AndroidJavaObject> ("setCancelable", cancelable);

			if(!string.IsNullOrEmpty(messageYes))
				Builder.Call<AndroidJavaObject> ("setPositiveButton", messageYes, new ButtonListener(Result.Yes));

			if(!string.IsNullOrEmpty(messageNo))
				Builder.Call<AndroidJavaObject> ("setNegativeButton", messageNo, new ButtonListener(Result.No));

			Builder.Call<AndroidJavaObject> ("setOnCancelListener", new CancelListener());
			AndroidJavaObject alertDialog = Builder.Call<AndroidJavaObject> ("create");
			alertDialog.Call ("show");
		}));
	}

	private class ButtonListener : AndroidJavaProxy
	{
		private Result _result;

		public ButtonListener(Result result) : base ("android.content.DialogInterface$OnClickListener")
		{
			_result = result;
		}
		
		public void onClick(AndroidJavaObject obj, int value)
		{
			AndroidApplicationDialog.ReportButton (_result);
		}
	}
	
	private class CancelListener : AndroidJavaProxy
	{
		public CancelListener() : base ("android.content.DialogInterface$OnCancelListener")
		{
		}
		
		public void onCancel(AndroidJavaObject obj)
		{
			AndroidApplicationDialog.ReportButton (Result.No);
		}
	}
	#endif
}
