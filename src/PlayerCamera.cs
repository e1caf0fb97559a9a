using UnityEngine;

/// <summary>
/// Sits on the main camera and follows GamePlay.playerCar from behind and above. PlayerCar sets
/// state: the camera falls back while boosting and closes in while braking, and speed streaks show
/// while boosting in a run.
/// </summary>
public class PlayerCamera : MonoBehaviour
{
    public enum State
    {
        Normal,
        Boost,
        Brakes
    }

    [SerializeField] private Vector3 _offset = new Vector3(0f, 3f, -7f);
    [SerializeField] private float _pitch = 15f;
    /// <summary>
    /// Share of the car's sideways position that the camera follows.
    /// </summary>
    [SerializeField] private float _lateralFollow = 0.5f;
    [SerializeField] private float _boostDistance = 1.5f;
    [SerializeField] private float _brakesDistance = -1f;
    [SerializeField] private float _filterTime = 0.3f;

    private float _distance;

    public State state;

    public Camera attachedCamera { get; private set; }

    void Awake()
    {
        attachedCamera = GetComponent<Camera>();
    }

    /// <summary>
    /// Snaps to the car at once, so whatever streams around the camera starts at the car.
    /// </summary>
    public void Reset()
    {
        state = State.Normal;
        _distance = 0f;
        Follow();
    }

    void LateUpdate()
    {
        float target = state == State.Boost ? _boostDistance : (state == State.Brakes ? _brakesDistance : 0f);
        _distance += (target - _distance) * Mathf.Min(1f, Time.deltaTime / _filterTime);
        Follow();

        if (VfxAcceleration.instance != null)
        {
            VfxAcceleration.instance.emissionEnabled = state == State.Boost && GamePlay.state == GamePlay.State.PlayingGame;
        }
    }

    private void Follow()
    {
        if (GamePlay.playerCar == null)
        {
            return;
        }
        // Height stays fixed, so a car thrown up by a crash leaves the view steady.
        Vector3 car = GamePlay.playerCar.transform.position;
        transform.position = new Vector3(car.x * _lateralFollow + _offset.x, _offset.y, car.z + _offset.z - _distance);
        transform.rotation = Quaternion.Euler(_pitch, 0f, 0f);
    }
}
