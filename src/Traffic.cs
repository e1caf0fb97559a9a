/*
 * Decides, at most once per activation, whether a pooled traffic car changes lanes. OnEnable
 * resets the speed and draws a decision distance, and Init, which TrafficGenerator calls after the
 * pool activates the car, may replace that distance. When the car's lead over the player drops
 * below it, Update checks both neighbouring lanes against every other active car and starts a
 * maneuver. The car then stays in MoveForwardSkipManeuver until it is enabled again.
 */
using UnityEngine;



/// <summary>
/// A traffic object that may change lanes when a neighbouring lane is free
/// </summary>
public class Traffic : MonoBehaviour
{
    public enum CollisionType
    {
        Reward,
        Punish
    }

    [SerializeField]
    TrafficSettings _settings = null;

    [SerializeField]
    int _deltaScore;

    [SerializeField]
    float _deltaTime;

    [SerializeField]
    CollisionType _collisionType;

    float _speed;

    public int deltaScore { get { return _deltaScore; } }
    public float deltaTime { get { return _deltaTime; } }
    public CollisionType collisionType { get{ return _collisionType; } }

    public bool isPenaltyCar { get; private set; }

    /// <summary>
    /// Is the lane occupied by this object near the given position?
    /// While maneuvering the desired lane counts as occupied too
    /// </summary>
    bool IsLaneOccupied(Vector3 position, int laneIndex)
    {
        // Only cars within one spawn block length along the road can block a lane.
        var z = Mathf.Abs(position.z - transform.position.z);
        if (z > TrafficGenerator.instance.SpawnBlockLength)
        {
            return false;
        }

        if (_state == State.Maneuver)
        {
            // A car in mid-maneuver blocks both its current lane and its target, so a second car
            // nearby won't pick the lane it is moving into.
            return laneIndex == _carController.ClosestLane || laneIndex == _carController.DesiredLane;
        }
        else
        {
            return laneIndex == _carController.ClosestLane;
        }
    }

    public void Init(int laneIndex, float laneSwitchProbability, bool isPenaltyCar = false)
    {
        if (_carController != null)
        {
            _carController.Init(laneIndex, Random.Range(_settings.timeForManeuverMin, _settings.timeForManeuverMax));
        }

        // In the penalty state only a car in the player's lane may swerve. It decides when its
        // lead equals the player's speed times the longest wait plus the longest maneuver time;
        // with the defaults of 2.5 and 0.4 that is 2.9 s of the player's travel. All other cars
        // never swerve.
        if (GamePlay.state == GamePlay.State.Penalty)
        {
            if (laneIndex == GamePlay.playerCar.CurrentLaneIndex)
            {
                var interval = _settings.timeBeforeManeuverMax + _settings.timeForManeuverMax;
                var speed = GamePlay.playerCar.SpeedInKmH * Speed.KmHToMs;
                _distanceManeuverDecision = speed * interval;
            }
            else
            {
                _distanceManeuverDecision = float.NegativeInfinity;
            }
        }
        else if (Random.Range(0.0f, 1.0f) > laneSwitchProbability)
        {
            // Reached when the random draw exceeds laneSwitchProbability, so the distance from
            // OnEnable survives with that probability. A probability of 1 keeps it for every car,
            // since Range never exceeds 1.
            _distanceManeuverDecision = float.NegativeInfinity;
        }

        this.isPenaltyCar = isPenaltyCar;
    }

    void OnEnable()
    {
        _state = State.MoveForward;
        _speed = Random.Range(_settings.minSpeed, _settings.maxSpeed) * Speed.KmHToMs;
        // Begin is the upper bound of this range: with the defaults, the car decides somewhere
        // between 20 and 50 units ahead of the player.
        _distanceManeuverDecision = Random.Range(_settings.distanceManeuverDecisionEnd, _settings.distanceManeuverDecisionBegin);
        _carController = GetComponent<CarController>();
        _carController.Speed = _speed;
    }

    public enum State
    {
        MoveForward,
        MoveForwardSkipManeuver,
        Maneuver,
    };

    State _state;
    /// <summary>
    /// Lead over the player below which Update makes its lane decision; negative infinity disables
    /// the decision.
    /// </summary>
    float _distanceManeuverDecision;

	CarController _carController;

    void Update()
    {
        float p = GamePlay.playerCar.transform.position.z;
        float t = transform.position.z;
        // Positive while this car is ahead of the player.
        float d = t - p;
        switch (_state)
        {
            case State.MoveForward:
                {
                    if (d < _distanceManeuverDecision)
                    {
                        int laneClose = _carController.ClosestLane;
                        // Lanes 0 and 4 are treated as the edges, with no neighbour beyond them.
                        bool isFreeL = laneClose != 0;
                        bool isFreeR = laneClose != 4;
                        Vector3 p2 = transform.position;
                        var list = TrafficGenerator.instance.activeTrafficList;
                        foreach (var otherTraffic in list)
                        {
                            if (otherTraffic == this)
                            {
                                continue;
                            }

                            if (!isFreeL && !isFreeR)
                            {
                                break;
                            }

                            if (isFreeL)
                            {
                                if (otherTraffic.IsLaneOccupied(p2, laneClose - 1))
                                {
                                    isFreeL = false;
                                }
                            }

                            if (isFreeR)
                            {
                                if (otherTraffic.IsLaneOccupied(p2, laneClose + 1))
                                {
                                    isFreeR = false;
                                }
                            }
                        }

                        // With both sides blocked the car gives up for good, because the switch
                        // below has no case for MoveForwardSkipManeuver.
                        if (!isFreeL && !isFreeR)
                        {
                            _state = State.MoveForwardSkipManeuver;
                        }
                        else
                        {
                            _state = State.Maneuver;
                            if (isFreeL && !isFreeR)
                            {
                                _carController.DesiredLane = laneClose - 1;
                            }
                            else if (!isFreeL && isFreeR)
                            {
                                _carController.DesiredLane = laneClose + 1;
                            }
                            else if (Random.Range(0.0f, 1.0f) > 0.5f)
                            {
                                _carController.DesiredLane = laneClose - 1;
                            }
                            else
                            {
                                _carController.DesiredLane = laneClose + 1;
                            }

                            _carController.SetManeuverTimeOut(Random.Range(_settings.timeBeforeManeuverMin, 
                                                                           _settings.timeBeforeManeuverMax));
                        }

                    }
                }
                break;

            case State.Maneuver:
                {
                    // The maneuver ends once the controller's closest lane reaches the target
                    // lane.
                    if (_carController.DesiredLane == _carController.ClosestLane)
                    {
                        _state = State.MoveForwardSkipManeuver;
                    }
                }
                break;
        }
    }

}
