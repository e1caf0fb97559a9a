/*
 * Runs the player's car. It turns input events into boost, brake and lane-change requests, eases
 * forward speed toward the current state's target, and reacts to traffic, opponents, collectibles
 * and the ground. Update branches on GamePlay.state. Prepare holds base speed, PlayingGame runs
 * timers, input, camera state, brake jitter and speed, and the accident state waits for the wreck
 * to settle or drop below the road before reporting it. A traffic hit costs one hp unless the car
 * is invulnerable, and losing the last hp during play hands the car to physics with a spin and
 * lift. Opponents drive the siren through NotifyOpponentAppear and NotifyOpponentDisappear.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCar : MonoBehaviour
{
    /// <summary>
    /// During the accident state, a rigidbody y below this counts as having fallen off.
    /// </summary>
    private const float VerticalPositionToAssumeCarHasFallDown = -1f;

    /// <summary>
    /// Configured maximum hp. Start copies it into _hp, and Damage uses it as the divisor for the
    /// damage ratio.
    /// </summary>
    [SerializeField] private ObscuredInt   hp                          = 1;
    [SerializeField] private ObscuredFloat invulnarabilityTimeAfterDamage = 10.0f;
    [SerializeField] private ObscuredFloat speedFilterTime             = 0.1f;
    [SerializeField] private ObscuredFloat speedInKmH                  = 40;
    [SerializeField] private ObscuredFloat speedInKmHBoost             = 60;
    [SerializeField] private ObscuredFloat boostTime                   = 1.0f;
    [SerializeField] private ObscuredFloat speedInKmHBrakes            = 20;
    [SerializeField] private ObscuredFloat brakesTime                  = 1.0f;
    [SerializeField] private ObscuredFloat jitterOnBreaksFreq          = 100f;
    [SerializeField] private ObscuredFloat jitterOnBreaksAmp           = 0.2f;
    [SerializeField] private ObscuredFloat timeToLaneSwitch            = 0.2f;
    [SerializeField] private ObscuredFloat firstDropProbability        = 0f;
    [SerializeField] private ObscuredInt   carClass                    = 1;
    [SerializeField] private ObscuredString title                      ="Машинка";
    
    enum StateVertical
    {
        Boost,
        Brakes,
        Normal
    }


    [SerializeField] private Animator   _hitsVfxPrefab;
    [SerializeField] private Vector3    _hitsVfxPosition;
    private Animator                    _animator;
    private Animator                    _hitsVfxAnimator;
    private int                         _hp;
    private float                       _invulnarabilityTimer;
    private float                       _speed;
    private StateVertical               _stateVertical;
    /// <summary>
    /// Seconds left in the current boost or brake state. It is also the phase of the brake jitter.
    /// </summary>
    private float                       _timeForVerticalStateReset;
    private CarRenderer                 _carRenderer;
    private float                       _jitterOnBreaks;
    private CarController               _carController;
    private GamePlay.State              _lastGameState;
    private Transform                   _jitterNode;
    /// <summary>
    /// While this is positive, brakes keep adding to _sequentialBrakesCount. When it runs out, the
    /// count resets.
    /// </summary>
    private float                       _brakesPenaltyTimeout;
    private int                         _sequentialBrakesCount;
    private Rigidbody                   _rigidbody;
    private bool                        _siren;

    public int CurrentLaneIndex => _carController.ClosestLane;
    /// <summary>
    /// Boost speed in km/h. Opponent converts it after lerping.
    /// </summary>
    public float MaxSpeed { get { return speedInKmHBoost;} }
    public float SpeedInKmH{ get {return _speed*Speed.MsToKmH;} } //m/s -> km/h
    public float FirstDropProbability{ get { return firstDropProbability; } }
    public int CarClass{ get { return carClass; } }
    public string Title{ get { return title; } }

    public void SetInvulnarability(float time)
    {
        _invulnarabilityTimer = time;
    }
    
    public float GetInvulnarability()
    {
        return _invulnarabilityTimer;
    }
    public bool IsDead => _hp <= 0;
    /// <summary>
    /// The Epsilon threshold makes a timer clamped to zero read as not invulnerable.
    /// </summary>
    public bool IsInvulnerable => _invulnarabilityTimer > Mathf.Epsilon;

#region Begin para for old system
    public bool isEditorOnly;
#endregion End para for old system

    /// <summary>
    /// Hides Object.name when accessed through PlayerCar and drops Unity's "(Clone)" suffix, so
    /// instances and prefabs compare by the same name.
    /// </summary>
    public new string name => gameObject.name.Replace("(Clone)", string.Empty);

    /// <summary>
    /// Fetches the Rigidbody lazily, so it works when called before Start. It re-fetches if the
    /// cached component is destroyed.
    /// </summary>
    Rigidbody cachedRigidbody
    {
        get
        {
            if (_rigidbody == null)
            {
                _rigidbody = GetComponent<Rigidbody>();
            }
            return _rigidbody;
        }
    }

    public bool siren
    {
        get { return _siren; }
        set
        {
            // The animator and sound manager are only updated when the value actually changes.
            if (_siren != value)
            {
                _siren = value;
                if (_animator)
                {
                    _animator.SetBool("siren", _siren);
                }
                SoundManager.instance.SetPlayerCarFlasherState(_siren);
            }
        }
    }
    
    private void Start()
    {
        _hp = hp;
        _stateVertical = StateVertical.Normal;
        _speed = speedInKmH * Speed.KmHToMs;
        _carController = GetComponent<CarController>();
        _carController.Init(Road.LaneInCenter, timeToLaneSwitch);
        _jitterOnBreaks = 0f;
        _carRenderer = GetComponentInChildren<CarRenderer>();

        _animator = GetComponent<Animator>();

        if (_hitsVfxPrefab)
        {
            _hitsVfxAnimator = Instantiate(_hitsVfxPrefab);
            _hitsVfxAnimator.transform.parent = transform;
            _hitsVfxAnimator.transform.localPosition = _hitsVfxPosition;
            _hitsVfxAnimator.SetFloat("dmgPrec", 0);
        }
        
        UpdateRigidbodyConstraints();
    }

    void UpdateInput()
    {
        PlayerInputEvent e = PlayerInput.instance.currentEvent;

        if (e == PlayerInputEvent.SpeedUp)
        {
            _timeForVerticalStateReset = boostTime;
            _stateVertical = StateVertical.Boost;
            SoundManager.instance.PlaySfx2D(SoundEffect.PlayerCarAccelerate);
        }

        if (e == PlayerInputEvent.SlowDown)
        {
            _timeForVerticalStateReset = brakesTime;
            _stateVertical = StateVertical.Brakes;
            SoundManager.instance.PlaySfx2D(SoundEffect.PlayerCarBrakes);
            
            // When the count reaches brakesPenaltyOnCount, a penalty car spawns and the counter
            // clears. With the default of 3, the third brake before the timeout runs out triggers
            // it. While the car is invulnerable, the count keeps growing instead.
            _sequentialBrakesCount++;
            if (_sequentialBrakesCount >= GamePlay.instance.brakesPenaltyOnCount
                && !IsInvulnerable)
            {
                _sequentialBrakesCount = 0;
                _brakesPenaltyTimeout = 0;
                TrafficGenerator.instance.SpawnPenaltyCar();
            }
            else
            {
                _brakesPenaltyTimeout = GamePlay.instance.brakesPenaltyTimeout;
            }
        }

        if (e == PlayerInputEvent.MoveLeft)
        {
            // Blocks lanes below 0 and lets the target run at most two lanes ahead of the lane the
            // car is in. For example, with closest 2, lanes 1 and 0 can be requested, but no
            // further.
            if (_carController.DesiredLane > 0
                && (_carController.ClosestLane - _carController.DesiredLane) < 2)
            {
                _carController.DesiredLane--;
                GamePlay.instance.NotifyMoveSides();
                SoundManager.instance.PlaySfx2D(SoundEffect.PlayerCarTurn);
            }
        }

        if (e == PlayerInputEvent.MoveRight)
        {
            if (_carController.DesiredLane < (RoadHelper.numberOfLanes-1)
                && (_carController.ClosestLane - _carController.DesiredLane) > -2)
            {
                _carController.DesiredLane++;
                GamePlay.instance.NotifyMoveSides();
                SoundManager.instance.PlaySfx2D(SoundEffect.PlayerCarTurn);
            }
        }
    }

    /// <summary>
    /// Prepare pins x, y and all rotation. Play frees x for lane changes and yaw for spins. Any
    /// other state frees everything so the crash can tumble.
    /// </summary>
    void UpdateRigidbodyConstraints()
    {
        switch (GamePlay.state)
        {
            case GamePlay.State.Prepare:
                cachedRigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
                break;
            case GamePlay.State.PlayingGame:
                cachedRigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
                break;
            default:
                cachedRigidbody.constraints = RigidbodyConstraints.None;
                break;
        }        
    }

    /// <summary>
    /// The first call creates a Jitter child. Any time other children exist, they are moved under
    /// it, so the whole visual moves together. The node is then reset and shifted along world z by
    /// jitter.
    /// </summary>
    void SetJitter(float jitter)
    {
        if (_jitterNode == null)
        {
            var node = new GameObject("Jitter");
            _jitterNode = node.transform;
            _jitterNode.parent = transform;
            _jitterNode.localRotation = Quaternion.identity;
            _jitterNode.localScale = new Vector3(1f, 1f, 1f);
        }

        _jitterNode.localPosition = new Vector3(0f, 0f, 0f);

        if (transform.childCount > 1)
        {
            // Children are collected first because reparenting while enumerating the transform
            // changes the enumeration.
            var children = new List<Transform>();
            foreach (Transform child in transform)
            {
                if (child != _jitterNode)
                {
                    children.Add(child);
                }
            }
            foreach (var child in children)
            {
                child.parent = _jitterNode;
            }
        }
        _jitterNode.position += new Vector3(0, 0, jitter);
    }

    void Update ()
    {
        if (_animator)
        {
            _animator.SetFloat("InvulnarabilityTimer", _invulnarabilityTimer);
        }

        UpdateRigidbodyConstraints();
        
        switch (GamePlay.state)
        {
            case GamePlay.State.Prepare:
                GamePlay.playerCamera.state = PlayerCamera.State.Normal;
                SetJitter(0);
                // Removes vertical velocity and keeps x and z.
                cachedRigidbody.velocity = Vector3.Scale(cachedRigidbody.velocity, new Vector3(1, 0, 1));
                _carController.Speed = speedInKmH*Speed.KmHToMs;
                break;
            case GamePlay.State.PlayingGame:
                _invulnarabilityTimer = Mathf.Max(_invulnarabilityTimer-Time.deltaTime, 0.0f);

                if (_brakesPenaltyTimeout > 0)
                {
                    _brakesPenaltyTimeout -= Time.deltaTime;
                    if (_brakesPenaltyTimeout <= 0)
                    {
                        _brakesPenaltyTimeout = 0;
                        _sequentialBrakesCount = 0;
                    }
                }
                UpdateInput();

                if (_stateVertical == StateVertical.Normal)
                {
                    GamePlay.playerCamera.state = PlayerCamera.State.Normal;
                }
                else if (_stateVertical == StateVertical.Boost)
                {
                    GamePlay.playerCamera.state = PlayerCamera.State.Boost;
                }
                else if (_stateVertical == StateVertical.Brakes)
                {
                    GamePlay.playerCamera.state = PlayerCamera.State.Brakes;
                }

                // Fraction of brake time remaining, from 1 down to 0. It is computed in every
                // state but only shapes the brake jitter.
                float tj = _timeForVerticalStateReset / brakesTime;
                if (_stateVertical == StateVertical.Brakes)
                {
                    _jitterOnBreaks = jitterOnBreaksAmp * Mathf.Sin(_timeForVerticalStateReset * jitterOnBreaksFreq) * Mathf.Pow(tj, 2);
                }
                else
                {
                    _jitterOnBreaks = 0.0f;
                }
				
                SetJitter(_jitterOnBreaks * tj);

                //set speed
                float desiredSpeed = speedInKmH * Speed.KmHToMs;
                if (_stateVertical != StateVertical.Normal)
                {
                    // The countdown runs after the camera and jitter have used this frame's state.
                    // Dropping to Normal here lets this frame use the base speed.
                    _timeForVerticalStateReset -= Time.deltaTime;
                    if (_timeForVerticalStateReset < 0)
                    {
                        _stateVertical = StateVertical.Normal;
                    }

                    if (_stateVertical == StateVertical.Boost)
                    {
                         desiredSpeed = speedInKmHBoost *Speed.KmHToMs;
                    }
                    else if (_stateVertical == StateVertical.Brakes)
                    {
                         desiredSpeed = speedInKmHBrakes*Speed.KmHToMs;
                    }
                }
                cachedRigidbody.velocity = Vector3.Scale(cachedRigidbody.velocity, new Vector3(1, 0, 1));

                // Eases toward the target by deltaTime/speedFilterTime each frame, for example
                // 0.02/0.1 = 20% of the gap.
                _speed += (desiredSpeed - _speed)*Time.deltaTime/speedFilterTime;
                _carController.Speed = _speed;

                break;
            case GamePlay.State.PlayingTrafficAccidentEffect:
                var carSpeedMinimumToStopMoving = 0.1f;
                var carAngularSpeedMinimumToStopMoving = 0.1f;
                // Squared magnitudes are compared, so the car counts as stopped under about 0.316
                // in both linear and angular speed.
                var stoppedMoving = cachedRigidbody.velocity.sqrMagnitude < carSpeedMinimumToStopMoving && cachedRigidbody.angularVelocity.sqrMagnitude < carAngularSpeedMinimumToStopMoving;
                var fallDownGameResult = (cachedRigidbody.position.y < VerticalPositionToAssumeCarHasFallDown);
                
                if (stoppedMoving || fallDownGameResult)
                {
                    cachedRigidbody.velocity = Vector3.zero;
                    // Infinite drag pins the wreck in place before the stop is reported.
                    cachedRigidbody.drag = Mathf.Infinity;
                    cachedRigidbody.angularDrag = Mathf.Infinity;
                    GamePlay.instance.NotifyCarStopped();
                }
                break;

        }

        
    }

    public void NotifyOpponentAppear()
    {
        siren = true;
    }

    public void NotifyOpponentDisappear()
    {
        siren = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        var trafficCar = collision.gameObject.GetComponent<Traffic>();
        var opponentCar = collision.gameObject.GetComponent<Opponent>();
        if (opponentCar != null)
        {
            // The reward is granted before the opponent is destroyed below.
            PlayerProfile.instance.ChangeDonuts(opponentCar.Reward, true);
        }
        if (trafficCar != null)
        {
            Rigidbody playerRigidbody = cachedRigidbody;
            Rigidbody trafficRigidbody = collision.collider.attachedRigidbody;

            var playerReaction = new CarCollisionReaction (playerRigidbody);
            var trafficReaction = new CarCollisionReaction(trafficRigidbody);

            // Velocity is captured before any reaction is applied and feeds every launch below.
            Vector3 v = playerRigidbody.velocity;

            // Damage may do nothing while the car is invulnerable, but the traffic car is still
            // knocked away.
            Damage();
            if (GamePlay.state == GamePlay.State.PlayingGame && IsDead)
            {
                _carController.enabled = false;
                GamePlay.instance.NotifyTrafficAccident();
                UpdateRigidbodyConstraints();
                var impulseForward = 0f;
                // Averages a yaw kick over all contacts. Each contact contributes by how far its
                // flat direction from the center of mass lies along the sideways axis of its
                // normal, scaled by relative speed. The sign sets the spin direction.
                for (int i = 0; i < collision.contacts.Length; i++)
                {
                    var contactPointDirection = collision.contacts[i].point - playerRigidbody.worldCenterOfMass;
                    contactPointDirection.y = 0;
                    contactPointDirection.Normalize();
                    
                    var localRightVector = Vector3.Cross(collision.contacts[i].normal, Vector3.up);
                    impulseForward += -0.25f * collision.relativeVelocity.magnitude * Vector3.Dot(localRightVector, contactPointDirection);
                }

                impulseForward /= collision.contacts.Length;
                
                // The magnitude is floored at 2, and an exact zero goes to -2, so a crash always
                // spins.
                if (impulseForward > 0)
                {
                    impulseForward = Mathf.Max(impulseForward, 2f);
                }
                else
                {
                    impulseForward = Mathf.Min(impulseForward, -2f);
                }
                playerReaction.angularVelocity = new Vector3(0, impulseForward , 0);
                
                playerReaction.velocity =
                    v + Vector3.up * Mathf.Min((v.magnitude) * Random.Range(0.2f, 0.35f), 10f);

                // Raised above the physics default so the applied spin is not cut down.
                playerRigidbody.maxAngularVelocity = 20f;

                SoundManager.instance.PlaySfx2D(SoundEffect.PlayerCarCrash);
            }
            else
            {
                SoundManager.instance.PlaySfx2D(SoundEffect.PlayerCarHit);
            }
            trafficCar.GetComponent<CarController>().enabled = false;

            // Penalty cars are thrown back against the player's direction with little lift. Other
            // traffic is thrown forward with more lift.
            if (trafficCar.isPenaltyCar)
            {
                trafficReaction.velocity = -v *0.9f + Vector3.up * v.magnitude * 0.1f;
            }
            else
            {
                trafficReaction.velocity = v*0.9f + Vector3.up * v.magnitude * 0.5f;
            }

            playerReaction.Apply(playerRigidbody);
            trafficReaction.Apply(trafficRigidbody);

            ParticleManager.ShowCarSparks(collision);
        }

        // Any contact with an opponent removes it and reports the hit, including contacts while
        // invulnerable.
        if (opponentCar != null)
        {
            Destroy(opponentCar.gameObject);
            SoundManager.instance.PlaySfx2D(SoundEffect.GamePersuitComplete);
            GamePlay.instance.NotifyHitEnemy();
        }

        if (collision.gameObject.name == "bottom")
        {
            if (GamePlay.state == GamePlay.State.PlayingTrafficAccidentEffect)
            {
                SoundManager.instance.PlaySfx2D(SoundEffect.PlayerCarHitAsphalt);
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        var collectible = collider.GetComponent<Collectible>();
        if (collectible != null)
        {
            // Only donuts pay; every collectible is told it was picked up.
            if (collectible.type == CollectibleType.Donuts)
            {
                PlayerProfile.instance.ChangeDonuts(collectible.amount, true);
            }

            collectible.NotifyCollect();
        }
    }

    /// <summary>
    /// While invulnerable, a hit returns before notifying. A hit on a dead car is still reported
    /// but changes nothing.
    /// </summary>
    void Damage(int damage = 1)
    {
        if (IsInvulnerable)
        {
            return;
        }

        GamePlay.instance.NotifyPlayerDamage();

        if (IsInvulnerable ||IsDead)
        {
            return;
        }

        _hp = Mathf.Max(0, _hp - damage);

        if (_hitsVfxAnimator)
        {
            // Share of hp lost. For example, hp 3 with _hp 1 gives 0.667.
            _hitsVfxAnimator.SetFloat("dmgPrec", 1.0f - ((float) _hp / (float) hp));
            _hitsVfxAnimator.gameObject.SetActive(!IsDead);
        }

        if (!IsDead)
        {
            // Invulnerability is granted only if the car survives the hit.
            SetInvulnarability(invulnarabilityTimeAfterDamage);
        }
    }
}
