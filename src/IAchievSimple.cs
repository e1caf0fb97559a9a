/// <summary>
/// Contract for achievements unlocked by one parameterless Unlock call.
/// </summary>
public interface IAchievSimple
{
	void Unlock();
}
