/// <summary>
/// Maps a ScreenType value to a fixed screen name string through a switch. Ten values have a name,
/// and any other value yields string.Empty. Some names end in "Screen" and some do not, so the
/// strings cannot be derived from the enum member names.
/// </summary>
public static class ScreenTypeConverter
{
	public static string GetScreenName(ScreenType type)
	{
		string name = string.Empty;
		switch (type)
		{
			case ScreenType.Main:
				name = "MainScreen";
				break;
			case ScreenType.CarSelect:
				name = "CarSelectScreen";
				break;
			case ScreenType.Gameplay:
				name = "GameplayScreen";
				break;
			case ScreenType.Options:
				name = "Options";
				break;
			case ScreenType.Result:
				name = "ResultScreen";
				break;
            case ScreenType.SlotMachine:
                name = "SlotMashine";
                break;
            case ScreenType.FreeGifts:
                name = "FreeGifts";
                break;
            case ScreenType.LeaderBoard:
		        name = "Leaderboard";
		        break;
		    case ScreenType.VkLogin:
		        name = "AccountLogIn";
		        break;
		    case ScreenType.VkFriendsRequest:
		        name = "AddFriend";
		        break;
		}
		
		return name;
	}
}
