/*
 * Flies a donut to the screen position of a donut widget while spinning it, then hides its
 * renderer and raises OnFinish. The target world point comes from ScreenController's widget
 * position and a camera, and it can be cached in static fields that every instance shares. The
 * tween object is made on the first flight and reused afterwards. ResetAnimation returns the donut
 * to the pose captured in Awake and makes its rigidbody non-kinematic again.
 */
using UnityEngine;

public class DonutAnimation : MonoBehaviour
{
    /// <summary>
    /// Set by the first cached lookup and never cleared in this class, so every later cached flight
    /// aims at that point.
    /// </summary>
    static bool isCachedDestination = false;
    static Vector3 cachedDestination = Vector3.zero;

    public event System.Action OnFinish;

    Vector3 _initPosition;
    Quaternion _initRotation;

    Rigidbody _rigid;
    public Rigidbody cachedRigidbody
    {
        get
        {
            if (_rigid == null)
            {
                _rigid = GetComponent<Rigidbody>();
            }

            return _rigid;
        }
    }

    MeshRenderer _renderer;
    public MeshRenderer cachedRenderer
    {
        get
        {
            if (_renderer == null)
            {
                _renderer = GetComponent<MeshRenderer>();
            }

            return _renderer;
        }
    }

    void Awake ()
    {
        _initPosition = transform.position;
        _initRotation = transform.rotation;
    }

	public void WaitAndMoveToWidget(float sec)
    {
        StartCoroutine(WaitAndMove(sec));
    }

    System.Collections.IEnumerator WaitAndMove(float sec)
    {
        yield return new WaitForSeconds(sec);
        MoveToWidget();
    }

    

    public void MoveToWidget()
    {
        // Cancels a pending WaitAndMove, so a delayed call cannot restart a flight already under
        // way.
        StopAllCoroutines();

        Camera donutCamera = null;

        // A camera is needed only when nothing is cached. With a cached point, GetDestination
        // returns it without touching the camera, so null is fine then.
        if (!isCachedDestination)
        {
            donutCamera = GetComponentInParent<Camera>();
        }

        MoveToWidget(donutCamera, true, false);
    }

	public void MoveToWidget(Camera donutCamera, bool useCached, bool local)
    {
        if (cachedRigidbody)
        {
            cachedRigidbody.isKinematic = true;
        }

        Vector3 dest = GetDestination(donutCamera, useCached);

        if (local)
        {
            // In local mode the tween runs in camera space, so the target follows the camera as it
            // moves.
            dest = donutCamera.transform.InverseTransformPoint(dest);
        }

        if (tweener == null)
        {
            tweener = TweenPosition.Begin(gameObject, Random.value, dest, local);
        }
        else
        {
            // On reuse the flight starts from the current position in the matching space. It gets
            // a new random duration from Random.value (0 to 1 s) and restarts forward.
            tweener.from = local ? tweener.cachedTransform.localPosition : tweener.cachedTransform.position;
            tweener.to = dest;
            tweener.duration = Random.value;
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }

        // Cleared first, so repeated flights keep exactly one finish callback.
        tweener.onFinished.Clear();
        tweener.onFinished.Add(new EventDelegate(onTweenFinished));

        transform.rotation = Random.rotation;
        _startRotation = true;
    }

    bool _startRotation = false;

    void Update()
    {
        if (!_startRotation)
        {
            return;
        }

        // Turns 10 degrees about each axis per frame while flying.
        transform.Rotate(10 * Vector3.one);
    }

    TweenPosition tweener;

    void onTweenFinished()
    {
        _startRotation = false;
        if (cachedRenderer)
        {
            cachedRenderer.enabled = false;
        }
        if (OnFinish != null)
        {
            OnFinish();
        }
    }

    Vector3 GetDestination(Camera mycamera, bool useCached)
    {
        if (useCached)
        {
            if (!isCachedDestination)
            {
                isCachedDestination = true;
                cachedDestination = GetDestination(mycamera);
            }

            return cachedDestination;
        }
        else
        {
            return GetDestination(mycamera);
        }
    }
	
	Vector3 GetDestination(Camera mycamera)
    {
		Vector3 donutIconWorldPosition = ScreenController.instance.widgetDonutScreenPosition;

		Vector3 donutIconViewPortPoint = mycamera.ScreenToViewportPoint(donutIconWorldPosition);

        // Converts the widget's screen point to viewport and back to world at the donut's own
        // viewport depth. The result lies on the camera ray through the widget, at the donut's
        // current distance.
        return mycamera.ViewportToWorldPoint(new Vector3(donutIconViewPortPoint.x, donutIconViewPortPoint.y, mycamera.WorldToViewportPoint(transform.position).z));
    }

    public void ResetAnimation()
    {
		_startRotation = false;
		transform.position = _initPosition;
		transform.rotation = _initRotation;
        if (cachedRigidbody)
        {
            cachedRigidbody.isKinematic = false;
        }
    }

}
