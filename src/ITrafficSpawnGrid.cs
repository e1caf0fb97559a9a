/*
 * Spawn patterns derive from this component: GetCarPlaceCount sizes a road segment in car places,
 * and QueryPositions appends lane-and-place pairs to a caller's list.
 */
using System.Collections.Generic;
using UnityEngine;

public struct TrafficSpawnPoint
{
	public int laneIndex;
	public int carPlace;

	public TrafficSpawnPoint(int _laneIndex, int _carPlace)
	{
		laneIndex = _laneIndex;
		carPlace = _carPlace;
	}
}

public abstract class ITrafficSpawnGrid : MonoBehaviour
{
	public abstract int GetCarPlaceCount();
    public abstract void QueryPositions(int count, List<TrafficSpawnPoint> spawnPositionsList);
}
