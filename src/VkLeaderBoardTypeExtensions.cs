/*
 * Maps each leaderboard type to its lowercase API name; any other value throws
 * NotImplementedException.
 */
using System;

public static class VkLeaderBoardTypeExtensions
{
    public static string ToVkApiString(this VkLeaderBoardType vkLeaderBoardType)
    {
        switch (vkLeaderBoardType)
        {
            case VkLeaderBoardType.Level:
                return "level";
            case VkLeaderBoardType.Points:
                return "points";
            case VkLeaderBoardType.Score:
                return "score";
            default:
                throw new NotImplementedException("Haven't implemtation for " + vkLeaderBoardType.ToString());
        }
    }
}
