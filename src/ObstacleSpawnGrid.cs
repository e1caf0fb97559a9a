/*
 * Places traffic in blocks of adjacent lanes that share one car place. Lane order within a block
 * is shuffled by a LaneAllocator built in Awake, so QueryPositions depends on Awake having run.
 * Blocks repeat down the segment at a jittered spacing until the cars or the places run out.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleSpawnGrid : ITrafficSpawnGrid
{
    LaneAllocator _laneAllocator;

	[SerializeField]
	int _carPlaceCount = 5;

	[SerializeField]
	int _distanceBetweenBlocks = 5;

	[SerializeField]
	int _distanceBetweenBlocksVariance = 1;

	[SerializeField]
	int _blockWidth = 3;

	void Awake()
	{
		_laneAllocator = new LaneAllocator(_blockWidth);
	}

	public override int GetCarPlaceCount()
	{
		return _carPlaceCount;
	}

    public override void QueryPositions(int count, List<TrafficSpawnPoint> spawnPositionsList)
    {
        // Count of leftmost lanes that keep a block inside the road: with 5 lanes and width 3 it
        // is 3, so blocks start at lane 0, 1 or 2.
        int lateralCount = GlobalConst.TrafficGeneratorPoolSize - _blockWidth + 1;
		int pos = 0;
		while (count > 0 && pos < _carPlaceCount)
		{
            int first = UnityEngine.Random.Range(0, lateralCount);
            _laneAllocator.Init(first, first + _blockWidth);
            {
				for (int i = 0; i < _blockWidth && count > 0; i++, count--)
				{
                    int lane = _laneAllocator.Allocate();
                    spawnPositionsList.Add(new TrafficSpawnPoint(lane, pos));
				}
			}

			pos = Mathf.Min(pos + _distanceBetweenBlocks + UnityEngine.Random.Range(-_distanceBetweenBlocksVariance, _distanceBetweenBlocksVariance + 1),
			                _carPlaceCount);
		}
	}
}
