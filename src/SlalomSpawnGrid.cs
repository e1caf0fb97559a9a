/*
 * Builds a zigzag that starts in the player's lane at place 0. At every step of
 * _stepSizeInCarPlaces it puts cars in the lanes on either side of the current lane. It then moves
 * the current lane to one of those neighbours at random, until the places or the count run out.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlalomSpawnGrid : ITrafficSpawnGrid
{
	[SerializeField]
	int _carPlaceCount = 20;

	[SerializeField]
	int _stepSizeInCarPlaces = 2;

	[SerializeField]
	int _stepSizeVariation = 2;

   
    List<int> _lanesCache = new List<int>(4); 

	public override int GetCarPlaceCount()
	{
		return _carPlaceCount;
	}


    public override void QueryPositions(int count, List<TrafficSpawnPoint> spawnPositionsList)
    {
        int lane = GamePlay.playerCar.CurrentLaneIndex;

        int carPlace = 0;

        spawnPositionsList.Add(new TrafficSpawnPoint(lane, carPlace));
        carPlace += _stepSizeInCarPlaces;

        // The first car is always placed, even when count is 0, and the loop counts down from
        // there while cars are still owed.
        count--;

        while(carPlace < _carPlaceCount && count > 0)
        {
            _lanesCache.Clear();

            if (lane - 1 >= 0)
            {
                // Each car is jittered by up to _stepSizeVariation places and capped at the last
                // place; with step 2 and variation 2, the second row lands on places 0 to 4.
                int currentCarPlace = carPlace + UnityEngine.Random.Range(-_stepSizeVariation, _stepSizeVariation + 1);
                spawnPositionsList.Add(new TrafficSpawnPoint(lane - 1, Mathf.Min(currentCarPlace, _carPlaceCount-1)));

                _lanesCache.Add(lane - 1);
                if (--count == 0)
                {
                    break;
                }
            }

            if (lane + 1 < GlobalConst.TrafficGeneratorPoolSize)
            {
                int currentCarPlace = carPlace + UnityEngine.Random.Range(-_stepSizeVariation, _stepSizeVariation + 1);
                spawnPositionsList.Add(new TrafficSpawnPoint(lane + 1, Mathf.Min(currentCarPlace, _carPlaceCount - 1)));

                _lanesCache.Add(lane + 1);
                if (--count == 0)
                {
                    break;
                }
            }

            // Only lanes that got a car in this step are candidates, so the path follows the cars
            // just placed.
            lane = _lanesCache[UnityEngine.Random.Range(0, _lanesCache.Count)];

            carPlace += _stepSizeInCarPlaces;
        }
    }
}
