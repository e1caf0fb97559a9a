/// <summary>
/// Rewarded video contract: WarmUp, check IsVideoAvailable, then ShowVideo reports a three-way
/// outcome through the delegate.
/// </summary>
public enum RewardedVideoShowResult
{
	Failed,
	Cancelled,
	Succeeded
}

public delegate void OnRewardedVideoFinished( RewardedVideoShowResult result );

public interface IRewardedVideoProvider
{
	void WarmUp();

	bool IsVideoAvailable { get; }

	bool ShowVideo( OnRewardedVideoFinished onVideoFinished );
}
