/*
 * Moves a car sideways between road lanes through its Rigidbody and drives two flares as stop or
 * turn lights. Init must run before the first FixedUpdate, because it caches the reciprocal lane
 * width, the reciprocal fixed step and the per-tick lateral step. Callers then steer with
 * DesiredLane and Speed. FixedUpdate reads the fractional lane from x and sets a velocity toward
 * DesiredLane, while Update yaws the body and blinks the flare on the turning side. OnEnable takes
 * the flares from GameObjectPool and starts the smoke, and OnDisable returns both; either step is
 * skipped while PlayerCarLibrary.isInstantiatingPlayerCars is set.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{
    /// <summary>
    /// A lateral step smaller than this counts as zero. Update also uses it as the least squared
    /// speed at which the body is turned.
    /// </summary>
    private const float Epsilon = 0.001f;
    /// <summary>
    /// Per-second rate of the heading filter in Update.
    /// </summary>
    private const float AngleFilter = 10.0f;

    [SerializeField]
    private CarControllerSettings _settings;

    [SerializeField]
    private Vector3 leftLightPosition;
    [SerializeField]
    private Vector3 rightLightPosition;
    private SelsarioFlare leftLightFlare;
    private SelsarioFlare rightLightFlare;
    private float _blinkTime;
    private bool _blinkEffectTrigger;

    /// <summary>
    /// Fractional lane index derived from x, so 1.5 means halfway between lanes 1 and 2.
    /// </summary>
    private float _currLane = 0;
    private Rigidbody _rigidbody;
    private float _invLaneWidth;
    private float _invFixedDelta;
    private float _singleTickDelta;
    private float _angle = 0;
    private Vector3 _velocity = Vector3.zero;
    /// <summary>
    /// Seconds during which lateral moves are held. FixedUpdate counts this down and clamps it at
    /// zero.
    /// </summary>
    private float _timeOut = 0.0f;

    [SerializeField]
    System.Collections.Generic.List<ParticleSystem> smokes = new System.Collections.Generic.List<ParticleSystem>();

    public void SetLightPositions(Transform left, Transform right)
    {
        // A missing transform puts that flare at the car's origin. Only the local position is
        // kept, and it is applied at the next OnEnable.
        leftLightPosition = left != null ? left.localPosition : Vector3.zero;
        rightLightPosition = right != null ? right.localPosition : Vector3.zero;
    }

    public void SetSmokes(System.Collections.Generic.List<ParticleSystem> newSmokes)
    {
        smokes = newSmokes;
    }

    public float Speed { get; set; }

    public int DesiredLane { get; set; }

    public int ClosestLane
    {
        // Rounds the fractional lane and clamps it to the road's lanes, so 1.6 gives lane 2.
        get { return Road.instance.ClampLaneIndex(Mathf.RoundToInt(_currLane)); }
    }

    public void OnEnable()
    {
        _rigidbody = GetComponent<Rigidbody>();
        // Rotation is frozen while enabled, so only Update sets the heading. OnDisable lifts the
        // freeze even when it skips the pool calls.
        _rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        if (!PlayerCarLibrary.isInstantiatingPlayerCars)
        {
            leftLightFlare = GameObjectPool.Create<SelsarioFlare>(_settings.flarePrefab);
            if (leftLightFlare != null)
            {
                leftLightFlare.color = _settings.flareColorStopLight;
                leftLightFlare.transform.parent = transform;
                leftLightFlare.transform.localPosition = leftLightPosition;
            }
            rightLightFlare = GameObjectPool.Create<SelsarioFlare>(_settings.flarePrefab);
            if (rightLightFlare != null)
            {
                rightLightFlare.color = _settings.flareColorStopLight;
                rightLightFlare.transform.parent = transform;
                rightLightFlare.transform.localPosition = rightLightPosition;
            }
            SetSmoke(true);
        }
    }

    public void OnDisable()
    {
        if (!PlayerCarLibrary.isInstantiatingPlayerCars)
        {
            GameObjectPool.Destroy(rightLightFlare);
            GameObjectPool.Destroy(leftLightFlare);
            SetSmoke(false);
        }
        _rigidbody.constraints = RigidbodyConstraints.None;
    }

    public void Init(int currLane, float timeToLaneSwitch)
    {
        _invLaneWidth = 1.0f / Road.instance.LaneWidth;
        _invFixedDelta = 1.0f / Time.fixedDeltaTime;
        // For example, LaneWidth 4, timeToLaneSwitch 0.5 and fixedDeltaTime 0.02 give 0.02 * 8 =
        // 0.16 per tick, which is one lane per 0.5 s. A timeToLaneSwitch of 0 gives an infinite
        // step, and the car then covers the whole gap in one tick.
        _singleTickDelta = Time.fixedDeltaTime * (Road.instance.LaneWidth / timeToLaneSwitch);
        _currLane = currLane;
        DesiredLane = currLane;
        _angle = 0.0f;
        _timeOut = 0.0f;
    }

    public void SetManeuverTimeOut(float time)
    {
        // While this is positive, FixedUpdate holds deltaX at zero. DesiredLane is kept and is
        // acted on once the time runs out.
        _timeOut = time;
    }

    private void FixedUpdate()
    {
        _timeOut -= Time.fixedDeltaTime;
        if (_timeOut < 0)
        {
            _timeOut = 0.0f;
        }
        // Recomputed from the real position every tick, so any physics push is taken into account.
        // LaneInCenter is the lane index at x = 0.
        _currLane = transform.position.x * _invLaneWidth + Road.LaneInCenter;
        // For example, DesiredLane 2, _currLane 1.5 and LaneWidth 4 give deltaX 2, which the
        // branches below clamp to 0.16.
        float deltaX = _timeOut > 0 ? 0 : (DesiredLane - _currLane) * Road.instance.LaneWidth;
        if (deltaX > -Epsilon && deltaX < Epsilon)
        {
            deltaX = 0.0f;
        }
        else if (deltaX > 0)
        {
            if (deltaX > _singleTickDelta)
            {
                deltaX = _singleTickDelta;
            }
        }
        else if (deltaX < 0)
        {
            if (deltaX < -_singleTickDelta)
            {
                deltaX = -_singleTickDelta;
            }
        }
        _currLane += deltaX * _invLaneWidth;
        // here we must set correct velocity value
        _velocity.x = deltaX * _invFixedDelta;
        _velocity.y = 0;
        _velocity.z = this.Speed;
        _rigidbody.velocity = _velocity * GamePlay.speedFactor;
    }

    void Update()
    {
        // Near standstill the heading is left alone, so Atan2 of a tiny vector cannot snap it.
        if (_velocity.sqrMagnitude > Epsilon)
        {
            // The yaw is half the velocity's heading. A velocity of (8, 0, 20) gives atan2 of
            // about 0.38 rad, so the body yaws about 0.19 rad (about 11 degrees) on top of 180.
            float desiredAngle = 0.5f * Mathf.Atan2(_velocity.x, _velocity.z);
            // Each frame closes deltaTime * 10 of the remaining gap, which is about one sixth at
            // 60 fps.
            _angle += (desiredAngle - _angle) * Time.deltaTime * AngleFilter;
            transform.rotation = Quaternion.Euler(0, 180 + _angle * Mathf.Rad2Deg, 0);
        }

        if (leftLightFlare != null && rightLightFlare != null)
        {
            // At the start of a lane change both flares go dark once. After that only the turning
            // side blinks.
            if (!_blinkEffectTrigger && DesiredLane != ClosestLane)
            {
                _blinkEffectTrigger = true;
                _blinkTime = 0;
                leftLightFlare.color = _settings.flareColorInvisible;
                rightLightFlare.color = _settings.flareColorInvisible;
            }
            // Once the rounded lane matches the target, blinking stops and both flares go back to
            // the stop color.
            if (DesiredLane == ClosestLane)
            {
                _blinkEffectTrigger = false;
                leftLightFlare.color = _settings.flareColorStopLight;
                rightLightFlare.color = _settings.flareColorStopLight;
            }

            if (_blinkEffectTrigger)
            {
                _blinkTime += Time.deltaTime;
                if (_blinkTime > _settings.flareBlinkPeriod)
                {
                    _blinkTime -= _settings.flareBlinkPeriod;
                }
                // With the default 0.8 s period, the flare is lit for the first 0.56 s of each
                // cycle and dark for 0.24 s.
                bool shouldHighlight = _blinkTime < _settings.flareBlinkPeriod * 0.7f;

                // A lower target index blinks the left flare. A higher one blinks the right flare.
                if (DesiredLane < ClosestLane)
                {
                    leftLightFlare.color = shouldHighlight ? _settings.flareColorTurnLight : _settings.flareColorInvisible;
                }
                else
                {
                    rightLightFlare.color = shouldHighlight ? _settings.flareColorTurnLight : _settings.flareColorInvisible;
                }
            }
        }
    }

    /// <summary>
    /// Each object is activated before Play and stopped before it is deactivated. An empty list
    /// does nothing, and a null list assigned by SetSmokes throws here.
    /// </summary>
    void SetSmoke(bool state)
    {
        foreach (var smoke in smokes)
        {
            if (state)
            {
                smoke.gameObject.SetActive(true);
                smoke.Play();
            }
            else
            {
                smoke.Stop();
                smoke.gameObject.SetActive(false);
            }
        }
    }
}
