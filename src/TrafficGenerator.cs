/*
 * Spawns and culls traffic as the player advances. The road ahead is cut into segments. When the
 * next segment's start comes within spawnDistance of the player, Update picks a spawn grid and
 * turns density into a whole car count, carrying the fraction over. It then asks the grid for
 * lane-and-place pairs and takes a car from the TrafficPool for each. Cars that fall killDistance
 * behind the player go back to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrafficGenerator : SingletonMonoBehaviour<TrafficGenerator>
{
	[Serializable]
	public class TrafficEntry
	{
		public Traffic traffic;
		public int maxCount = 5;
	}

	public float TrafficDensity { get; set; }

	public float LaneSwitchProbability { get; set; }

    public float SpawnBlockLength { get { return spawnBlockLength; } }
	
	[SerializeField]
	List<TrafficEntry> trafficPrefabs = new List<TrafficEntry>();

	[SerializeField]
	float spawnDistance = 150;

	[SerializeField]
	float killDistance = 30;

	[SerializeField]
	float spawnBlockLength = 5;

    [SerializeField]
    List<ITrafficSpawnGrid> spawnPatterns = new List<ITrafficSpawnGrid>();

    [SerializeField]
    ITrafficSpawnGrid debugSpawnPattern;

	float _fcarsToSpawn;
    float _nextSpawnDistance;
	TrafficPool _trafficPool;

    static List<TrafficSpawnPoint> _spawnPointsCache = new List<TrafficSpawnPoint>(32);

    /// <summary>
	/// Resets parameters
	/// </summary>
	public void Reset()
	{
		TrafficDensity = 0;
		_fcarsToSpawn = 0;
        _nextSpawnDistance = spawnDistance;
		// The null check lets Reset run before Awake has built the pool.
		if (_trafficPool != null)
		{
			_trafficPool.DeactivateAll();
		}
	}

	void Awake()
	{
		_trafficPool = new TrafficPool(transform, trafficPrefabs);
        if (Application.isPlaying)
        {
            // In play mode the grids are cloned, so their runtime state lives on copies parented
            // here rather than on the serialized originals.
            for(int i = 0; i < spawnPatterns.Count; i++)
            {
                spawnPatterns[i] = Instantiate(spawnPatterns[i]);
                spawnPatterns[i].transform.parent = transform;
            }
            if (debugSpawnPattern != null)
            {
                debugSpawnPattern = Instantiate(debugSpawnPattern);
                debugSpawnPattern.transform.parent = transform;
            }
        }
	}

	public void DestroyTraffic(Traffic traffic)
	{
		_trafficPool.Destroy(traffic);
	}

	public void DeactivateAll()
	{
		_trafficPool.DeactivateAll();
	}

	public List<Traffic> activeTrafficList { get { return _trafficPool.ActiveList; } }

    public void SpawnPenaltyCar()
    {
        // Takes a Punish car 5 units behind the player, in the player's lane, with lane switching
        // off. Its speed is at least 100 or twice the player's, so it closes in from behind.
        // Create returns null when no inactive Punish car is left.
        Traffic penaltyTraffic = _trafficPool.Create(Traffic.CollisionType.Punish, GamePlay.playerCar.transform.position - Vector3.forward * 5.0f);
        if (penaltyTraffic != null)
        {
            penaltyTraffic.Init(GamePlay.playerCar.GetComponent<CarController>().ClosestLane, 0.0f, true);
            penaltyTraffic.GetComponent<CarController>().Speed = Mathf.Max(100.0f, GamePlay.playerCar.GetComponent<CarController>().Speed*2);
        }
    }

    void Update()
    {
        if (!GamePlay.playerCar) 
			return;

        var playerPosition = GamePlay.playerCar.transform.position.z;
        if (_nextSpawnDistance - playerPosition < spawnDistance)
        {
            var spawnPattern = SelectSpawnGrid();
            // With density 0.5 and 20 places this adds 0.5, so one car spawns every second
            // segment; the fraction carries into the next segment.
            _fcarsToSpawn += 0.01f * TrafficDensity * 5f * spawnPattern.GetCarPlaceCount();

            int carsToSpawnInt = (int)_fcarsToSpawn;
            _fcarsToSpawn -= carsToSpawnInt;


		    spawnPattern.QueryPositions(carsToSpawnInt, _spawnPointsCache);
            foreach(var spawnPoint in _spawnPointsCache)
            {
                // Each car sits at the centre of its place: place 0 with a block length of 5 lands
                // 2.5 past the segment start.
                Vector3 pos = new Vector3(Road.instance.GetLaneOffset(spawnPoint.laneIndex), 0.0f, _nextSpawnDistance + (spawnPoint.carPlace + 0.5f) * spawnBlockLength);
                Traffic traffic = _trafficPool.Create(Traffic.CollisionType.Punish, pos);
                if (traffic != null)
                {
                    traffic.Init(spawnPoint.laneIndex, LaneSwitchProbability);
                }
            }
            _spawnPointsCache.Clear();
            // Segments abut, so the next one starts where the last place of this one ends.
            _nextSpawnDistance += spawnPattern.GetCarPlaceCount() * spawnBlockLength;
        }

		float killPosition = playerPosition - killDistance;

		// Culled cars are gathered first because Destroy removes them from ActiveList, which the
		// loop is iterating over.
		var removeList = new List<Traffic>();
		foreach (var traffic in _trafficPool.ActiveList)
		{
			if (traffic.transform.position.z < killPosition)
			{
				removeList.Add(traffic);
			}
		}

		foreach (var traffic in removeList)
		{
			_trafficPool.Destroy(traffic);
		}
	}

    private ITrafficSpawnGrid SelectSpawnGrid()
    {
        if (debugSpawnPattern != null)
        {
            return debugSpawnPattern;
        }
        int toSpawn = UnityEngine.Random.Range(0, spawnPatterns.Count);
        return spawnPatterns[toSpawn];
    }
}
