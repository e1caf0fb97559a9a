using UnityEngine;

/// <summary>
/// Turns a swipe (press, drag, release of the mouse or a touch) into one PlayerInputEvent: left,
/// right, up = SpeedUp, down = SlowDown. It is reported for a single frame, as soon as the drag
/// passes the threshold or at the release; every other frame reports None.
/// </summary>
public class PlayerInput : SingletonMonoBehaviour<PlayerInput>
{
    /// <summary>
    /// Share of the smaller screen side that a drag must cover: 0.05 of 720 px is 36 px.
    /// </summary>
    [SerializeField]
    private float _swipeThreshold = 0.05f;

    private bool _tracking;
    private Vector3 _pressPosition;

    public PlayerInputEvent currentEvent { get; private set; } = PlayerInputEvent.None;

    void Update()
    {
        currentEvent = PlayerInputEvent.None;
        // Swipes while paused are dropped, so nothing waits for the resume.
        if (GamePlay.isPaused)
        {
            _tracking = false;
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            _tracking = true;
            _pressPosition = Input.mousePosition;
        }

        // One event per press: tracking stops once the swipe is reported.
        if (_tracking && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)))
        {
            Vector3 delta = Input.mousePosition - _pressPosition;
            if (delta.magnitude >= _swipeThreshold * Mathf.Min(Screen.width, Screen.height))
            {
                _tracking = false;
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    currentEvent = delta.x < 0 ? PlayerInputEvent.MoveLeft : PlayerInputEvent.MoveRight;
                }
                else
                {
                    currentEvent = delta.y > 0 ? PlayerInputEvent.SpeedUp : PlayerInputEvent.SlowDown;
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            _tracking = false;
        }
    }
}
