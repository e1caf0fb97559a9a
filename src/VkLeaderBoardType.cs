/// <summary>
/// Leaderboard kinds Level, Points and Score, marked serializable for Unity.
/// </summary>
[System.Serializable]
public enum VkLeaderBoardType
{
	Level,
	Points,
	Score
}
