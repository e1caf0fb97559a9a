/// <summary>
/// Contract for achievements tied to a car id and unlocked with a car string.
/// </summary>
public interface IAchievUnlockCar
{
	string carId
	{
		get;
	}

	void Unlock( string car );
}
