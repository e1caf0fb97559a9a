/*
 * Spreads cars evenly over the segment, each near its share of the places. Lanes come from a
 * LaneAllocator that shuffles the lanes and is set up again whenever its 10 entries run out.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniformSpawnGrid : ITrafficSpawnGrid
{
    const int PoolSize = 10;

	[SerializeField]
	int _carPlaceCount = 60;

	[SerializeField]
	float _carPlaceVariance = 2;

    LaneAllocator _allocator = new LaneAllocator(PoolSize);

    private void Awake()
    {
        _allocator.Init(0, PoolSize);
    }

    public override int GetCarPlaceCount()
	{
		return _carPlaceCount;
	}

    public override void QueryPositions(int count, List<TrafficSpawnPoint> spawnPositionsList)
    {
        var step = (float)_carPlaceCount / count;
        var cpp = 0.0f;
        for (int i = 0; i < count; i++)
        {
			int lane = AllocateLane();
            // With 60 places and 6 cars the step is 10, so the targets 0, 10 ... 50 each shift by
            // up to 2 places, then are clamped to 0..59 and rounded.
            int cp = Mathf.RoundToInt(Mathf.Clamp(cpp + UnityEngine.Random.Range(-_carPlaceVariance, _carPlaceVariance), 0, _carPlaceCount - 1));
            spawnPositionsList.Add(new TrafficSpawnPoint(lane, cp));
            cpp += step;
        }
    }

    int AllocateLane()
    {
        int laneIndex = _allocator.Allocate();
        if (laneIndex < 0)
        {
            _allocator.Init(0, PoolSize);
            laneIndex = _allocator.Allocate();
        }
        return laneIndex;
    }
}
