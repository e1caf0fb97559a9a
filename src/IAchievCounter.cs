/// <summary>
/// Counter categories, plus an interface exposing a category, a count and a delta update.
/// </summary>
public enum AchievCounterType
{
	None,
	Donuts,
	Distance,
	Slides,
	Timer
}

public interface IAchievCounter
{
	AchievCounterType type { get; }

	int Count { get; }

	void OnChangeCount(int delta);
}
