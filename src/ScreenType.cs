/// <summary>
/// Screens the game can show; values follow declaration order, starting at 0 with Main.
/// </summary>
public enum ScreenType
{
	Main,
	CarSelect,
	Gameplay,
	Options,
	Result,
	SlotMachine,
	FreeGifts,
	MainAndRestart,
	LeaderBoard,

	VkLogin,
	VkFriendsRequest,
}
