using UnityEngine;

/// <summary>
/// Tracks free cells for each lane and car place; true means free, and Clear must run before the
/// first Allocate.
/// </summary>
public class GridAllocator
{
	bool[,] _status;
	int _carPlaceCount;

	/// <summary>
	/// PoolSize - count of lanes in traffic generator(5)
	/// </summary>
	/// <param name="carPlaceCount">Count of car places in each lane</param>
	public GridAllocator(int carPlaceCount)
	{
		_status = new bool[GlobalConst.TrafficGeneratorPoolSize, carPlaceCount];
		_carPlaceCount = carPlaceCount;
	}

	public void Clear()
	{
		for (int i = 0; i < GlobalConst.TrafficGeneratorPoolSize; i++)
		{
			for (int j = 0; j < _carPlaceCount; j++)
			{
				_status[i, j] = true;
			}
		}
	}

	public int Allocate(int laneIndex, int fromCarPlace = 0, int toCarPlace = -1)
	{
		if (toCarPlace == -1)
		{
			toCarPlace = _carPlaceCount;
		}

		// Random.Range with int arguments excludes the upper bound, so toCarPlace is exclusive.
		int carPlace = Random.Range(fromCarPlace, toCarPlace);
		if (_status[laneIndex,carPlace])
		{
			_status[laneIndex,carPlace] = false;
			return carPlace;
		}


		// Scans upward from the random place first, then downward, and returns -1 when the lane's
		// range is full.
		for (int i = carPlace + 1; i < toCarPlace; i++)
		{
			if (_status[laneIndex,i])
			{
				_status[laneIndex,i] = false;
				return i;
			}
		}

		//if everything above place is busy
		for (int i = carPlace - 1; i >= fromCarPlace; i--)
		{
			if (_status[laneIndex,i])
			{
				_status[laneIndex,i] = false;
				return i;
			}
		}

		return -1;
	}
}
