/*
 * Drives a chasing car that holds a set distance ahead of the player along z, steers around
 * traffic, and drops collectibles on a randomized timer until it leaves. Enabling and disabling it
 * tells the player car that it has appeared or gone and shows or hides its marker. Start caches
 * the CarController that Update needs. Each Update sets a speed target from the gap to the player,
 * eases toward it, rebuilds the free distance in each lane from active traffic, and moves to the
 * roomiest reachable lane when its own lane is blocked. Once GamePlay.progress passes the leave
 * threshold, it speeds away and stops dropping collectibles.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class Opponent : MonoBehaviour
{
    [SerializeField] private Collectible collectiblePrefab;
    [SerializeField] private float        distanceToPlayer  = 100f;
    [SerializeField] private float        criticalDistance  = 10f;
    [SerializeField] private float        minSpeed          = 5f;
    [SerializeField] private float        maxSpeed          = 350f;
    [SerializeField] private float        speedFilterTime   = 0.25f;
    [SerializeField] private float        laneSwitchTime    = 0.2f;
    [SerializeField] private float        collisionAvoidDistance   = 50f;
    [SerializeField] private ObscuredFloat collectibleSpawnTime         = 5f;
    [SerializeField] private ObscuredFloat collectibleSpawnTimeVariance = 2f;
    [SerializeField] private TargetMarker targetMarker;
    
    private float       progressToLeave;
    private float       _timeToNextCollectible;
    private float       _speed;
    private CarController _carController;
    private bool        _isActive;
    
    /// <summary>
    /// One slot per lane, rebuilt each Update, holding the nearest relevant traffic distance in
    /// that lane, capped at collisionAvoidDistance.
    /// </summary>
    private float[] _laneInfo = new float[RoadHelper.numberOfLanes];
    
    /// <summary>
    /// Fixed donut amount that PlayerCar grants when it hits this car.
    /// </summary>
    public int Reward
    {
        get { return 5; }
    }

    [SerializeField] private float progressBeforeLeave = 50f;
    
    private void OnEnable()
    {
        SetActive(true);    
    }

    private void OnDisable()
    {
        SetActive(false);
    }

    /// <summary>
    /// Acts only on a real change, so repeated SetActive(false) calls on the leave path send
    /// NotifyOpponentDisappear once.
    /// </summary>
    private void SetActive(bool isActive)
    {
        if (_isActive != isActive)
        {
            if (GamePlay.playerCar != null)
            {
                if (isActive)
                {
                    GamePlay.playerCar.NotifyOpponentAppear();
                }
                else
                {
                    GamePlay.playerCar.NotifyOpponentDisappear();
                }
            }

            if (targetMarker)
            {
                targetMarker.gameObject.SetActive(isActive);
            }

            _isActive = isActive;
        }
    }

    private void Start()
    {
        _carController = GetComponent<CarController>();
        _carController.Init(Road.LaneInCenter, laneSwitchTime);
        _speed = minSpeed;
        _timeToNextCollectible = collectibleSpawnTime + Random.Range(-collectibleSpawnTimeVariance, collectibleSpawnTimeVariance);
        // The threshold is fixed at spawn time. For example, at progress 120 with
        // progressBeforeLeave 50, the car leaves once progress exceeds 170.
        progressToLeave = GamePlay.progress + progressBeforeLeave;

        if (targetMarker)
        {
            // Replaces the serialized reference with a fresh copy that is parented at this car's
            // origin, so the marker follows the car.
            targetMarker = Instantiate(targetMarker.gameObject).GetComponent<TargetMarker>();
            targetMarker.transform.parent = transform;
            targetMarker.transform.localPosition = Vector3.zero;
            targetMarker.transform.localRotation = Quaternion.identity;
        }
    }

    private void Update()
    {
        float currentZPos = transform.position.z;
        float relativeZDistance = currentZPos - GamePlay.playerCar.transform.position.z;
        float playerSpeed = GamePlay.playerCar.GetComponent<CarController>().Speed;
        // Gap as a fraction of criticalDistance, capped at 1 but with no lower bound. Mathf.Lerp
        // clamps t, so a car at or behind the player gets the player's MaxSpeed as its cap. A gap
        // of 5 with criticalDistance 10 gives a cap halfway between the two maxima.
        float empiricalRelativePosition = Mathf.Min(relativeZDistance / criticalDistance, 1);

        float desiredSpeed = Mathf.Lerp(
            GamePlay.playerCar.MaxSpeed,
            maxSpeed,
            empiricalRelativePosition);
        // The unclamped term is the speed that would close the whole gap error in one frame. For
        // example, with the player at 10, a gap of 90, distanceToPlayer 100 and deltaTime 0.02, it
        // is 10 + 10/0.02 = 510. That value is then clamped between minSpeed and the cap, both
        // converted from km/h.
        desiredSpeed = Mathf.Clamp(
            playerSpeed + (distanceToPlayer - relativeZDistance) / Time.deltaTime,
            minSpeed * Speed.KmHToMs,
            desiredSpeed * Speed.KmHToMs);

        if (GamePlay.progress > progressToLeave)
        {
            // This value is applied directly, without the km/h conversion used above.
            desiredSpeed = 750f;
            SetActive(false);
        }

        // First-order smoothing closes deltaTime/speedFilterTime of the gap each frame, for
        // example 0.02/0.25 = 8%.
        _speed += (desiredSpeed - _speed)*Time.deltaTime / speedFilterTime;
        _carController.Speed = _speed;
		
        for (int i = 0; i < _laneInfo.Length; i++)
        {
            _laneInfo[i] = collisionAvoidDistance;
        }

        List<Traffic> activeTraffic = TrafficGenerator.instance.activeTrafficList;
        foreach (Traffic trafficCar in activeTraffic)
        {
            float distancePoorman = trafficCar.transform.position.z - currentZPos;
            // Traffic more than SpawnBlockLength behind is ignored. Anything ahead or only
            // slightly behind counts by its absolute distance.
            if (distancePoorman < -TrafficGenerator.instance.SpawnBlockLength)
            {
                continue;
            }

            distancePoorman = Mathf.Abs(distancePoorman);
            CarController carController = trafficCar.GetComponent<CarController>();
            // Traffic knocked by a collision has its controller disabled and no longer blocks
            // lanes.
            if (!carController.enabled)
            {
                continue;
            }
			
            // A car blocks both the lane it occupies and the lane it is heading to.
            _laneInfo[carController.ClosestLane] = Mathf.Min(_laneInfo[carController.ClosestLane], distancePoorman);
            _laneInfo[carController.DesiredLane] = Mathf.Min(_laneInfo[carController.DesiredLane], distancePoorman);
			
        }
        
        // Lane choice runs only while this car's own lane is blocked closer than the avoid
        // distance.
        if (_laneInfo[_carController.ClosestLane] < collisionAvoidDistance)
        {
            float desiredDistance = 0f;
            int desiredLane = -1;
            for (int i = 0; i < RoadHelper.numberOfLanes; i++)
            {
                // The strict comparison keeps the lowest index on ties and skips lanes with zero
                // room. If no lane qualifies, desiredLane stays -1 and is assigned as is.
                if (desiredDistance < _laneInfo[i] && IsLaneReachable(_laneInfo, _carController.ClosestLane, i))
                {
                    desiredDistance = _laneInfo[i];
                    desiredLane = i;
                }
            }

            _carController.DesiredLane = desiredLane;
        }

        _timeToNextCollectible -= Time.deltaTime;

        // No more drops once the car leaves.
        if (_timeToNextCollectible < 0 && GamePlay.progress <= progressToLeave)
        {
            // The drop lands at the center of the lane nearest the car, at its current z.
            float x = Road.instance.GetLaneOffset(_carController.ClosestLane);
            Collectible collectible = GameObjectPool.Create(collectiblePrefab);
            collectible.PlaceOnGround(x, transform.position.z);
            _timeToNextCollectible =
                collectibleSpawnTime + Random.Range(-collectibleSpawnTimeVariance, collectibleSpawnTimeVariance);
        }
    }

    /// <summary>
    /// Only lanes strictly between the current and target lanes are checked, so an adjacent target
    /// is always reachable. Each crossed lane needs 1.5 times the distance covered while switching
    /// to it. For example, laneSwitchTime 0.2 at speed 30, one lane over, needs 9.
    /// </summary>
    private bool IsLaneReachable(float[] laneInfo, int currLane, int laneIndex)
    {
        if (currLane == laneIndex)
        {
            return true;
        }

        int dirSign = currLane > laneIndex ? -1 : 1;
        int checkedLaneIndex = currLane + dirSign;
        while (checkedLaneIndex != laneIndex)
        {
            float minDistance = laneSwitchTime*_speed*Mathf.Abs(currLane - checkedLaneIndex) * 1.5f;
            if (laneInfo[checkedLaneIndex] - minDistance < 0)
            {
                return false;
            }
            checkedLaneIndex += dirSign;
        }
        return true;
    }

    /// <summary>
    /// Knocked traffic stops steering, takes 90% of this car's velocity and gets a
    /// mass-independent, slightly upward burst from the first contact point.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        var trafficCar = collision.gameObject.GetComponent<Traffic>();
        if (trafficCar != null)
        {
            trafficCar.GetComponent<CarController>().enabled = false;
            Rigidbody opponentRigidbody = GetComponent<Rigidbody>();
            Rigidbody trafficRigidbody = collision.collider.attachedRigidbody;
            trafficRigidbody.velocity = opponentRigidbody.velocity * 0.9f;

            trafficRigidbody.AddExplosionForce(40f, collision.contacts[0].point, 30f, 0.1f, ForceMode.VelocityChange);
        }
    }
}
