/// <summary>
/// Contract for a donut gift with an enable flag, timer text and Collect.
/// </summary>
public interface IHaveGift
{
	bool isEnableGift { get; }

	int donutsGift { get; }

	bool showTimerAfterGetGift { get; }

	string ToStringTimer();

	void Collect();
}
