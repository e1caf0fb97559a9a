/*
 * Lays out five lanes centered on lane 2 and spaced by laneWidth. It also keeps two instances of a
 * collider prefab leapfrogging ahead of the player car along z. Awake creates both instances,
 * Reset places them, and Update moves the one behind forward each time the car passes the switch
 * distance.
 */
using UnityEngine;

public class Road : SingletonMonoBehaviour<Road>
{
    public const int LaneCount = 5;
    public const int LaneInCenter = 2;

    [SerializeField]
    GameObject _colliderPrefab;
    GameObject _colliderNear;
    GameObject _colliderFar;
    float _colliderSwitchDistance;

    [Range(0f, 10f)]
    [SerializeField]
    float laneWidth = 1f;

    [SerializeField]
    private float _distanceBetweenColliders = 200;

    public float LaneWidth
    {
        get { return laneWidth; }
    }

    /// <summary>
    /// Before the first Reset the switch distance is 0, so the first switch happens as soon as the
    /// car's z goes above 0.
    /// </summary>
    public void Reset()
    {
        _colliderNear.transform.position = new Vector3(0, 0, 0);
        _colliderFar.transform.position = new Vector3(0, 0, _distanceBetweenColliders);
        _colliderSwitchDistance = _distanceBetweenColliders;
    }

    void Awake()
    {
        _colliderNear = GameObject.Instantiate(_colliderPrefab);
        _colliderFar = GameObject.Instantiate(_colliderPrefab);

        _colliderNear.transform.parent = transform;
        _colliderFar.transform.parent = transform;
    }

    void Update()
    {
        if (GamePlay.playerCar != null)
        {
            float distanceTraveled = GamePlay.playerCar.transform.position.z;
            // With a spacing of 200, a car passing z 200 sets the switch to 400 and moves the near
            // collider to 400. The swap then makes the collider at 200 near and the one at 400
            // far. It advances at most one spacing per frame.
            if (distanceTraveled > _colliderSwitchDistance)
            {
                _colliderSwitchDistance += _distanceBetweenColliders;
                _colliderNear.transform.position = new Vector3(0, 0, _colliderSwitchDistance);
                var temp = _colliderFar;
                _colliderFar = _colliderNear;
                _colliderNear = temp;
            }
        }
    }

    public float GetLaneOffset(int laneIndex)
    {
        laneIndex = ClampLaneIndex(laneIndex);
        // With width 1, lane 0 gives -2, lane 2 gives 0 and lane 4 gives +2.
        return (laneIndex - LaneInCenter) * laneWidth;
    }


    public int ClampLaneIndex(int laneIndex)
    {
        // The upper bound 4 is LaneCount - 1, so any index outside 0 to 4 snaps to the nearest
        // outer lane.
        return Mathf.Clamp(laneIndex, 0, 4);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        for (int laneIndex = 0; laneIndex < LaneCount; ++laneIndex)
        {
            Gizmos.DrawCube(new Vector3(GetLaneOffset(laneIndex), 0, 0), new Vector3(.05f, .05f, 5));
        }
    }
}
