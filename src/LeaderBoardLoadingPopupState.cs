/// <summary>
/// Three popup states: hidden, showing loading, or offering a retry.
/// </summary>
public enum LeaderBoardLoadingPopupState
{
	Hide,
	ShowLoading,
	ShowRetry
}
