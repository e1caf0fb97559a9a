/// <summary>
/// Describes a timer by key prefix, seconds, a prefs flag and a start hook.
/// </summary>
public interface IUseTimer
{
	string keyPrefix { get; }

	int seconds { get; }

	bool saveInPrefs { get; }

	void OnStartTimer();
}
