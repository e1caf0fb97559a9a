/*
 * Pre-instantiates every traffic prefab up to its maxCount, inactive, and keeps the copies in one
 * inactive list per collision type plus a shared active list. Create moves a random inactive car
 * of the requested type to the active list and readies it, and Destroy and DeactivateAll move cars
 * back. No objects are made after construction, so Create returns null once a type runs out.
 */
using System.Collections.Generic;
using UnityEngine;
public class TrafficPool
{
    List<Traffic>[] _inactiveLists;
    List<Traffic> _activeList;
    List<Traffic> _allObjects;

    public TrafficPool(Transform parent, List<TrafficGenerator.TrafficEntry> trafficEntries)
    {
        _activeList = new List<Traffic>();
        // One inactive list for each CollisionType value, indexed by the enum's integer value.
        _inactiveLists = new List<Traffic>[EnumCount<Traffic.CollisionType>.Count];
        for (int i = 0; i < _inactiveLists.Length; i++)
        {
            _inactiveLists[i] = new List<Traffic>();
        }

        _allObjects = new List<Traffic>();
        foreach (var entry in trafficEntries)
        {
            for (int i = 0; i < entry.maxCount; i++)
            {
                var instance = Object.Instantiate<Traffic>(entry.traffic);
                instance.transform.parent = parent;
                instance.gameObject.SetActive(false);
                _inactiveLists[(int)instance.collisionType].Add(instance);

                _allObjects.Add(instance);
            }
        }

    }

    public void DeactivateAll()
    {
        foreach (var traffic in _activeList)
        {
            traffic.gameObject.SetActive(false);
            _inactiveLists[(int)traffic.collisionType].Add(traffic);
        }

        _activeList.Clear();
    }

    public void CleanUp()
    {
        // Destroys every pooled object, active or not.
        for (int i = 0; i < _allObjects.Count; i++)
        {
            Object.DestroyImmediate(_allObjects[i].gameObject);
        }
    }

    /// <summary>
    /// Creates a traffic object from the inactive pool
    /// </summary>
    public Traffic Create(Traffic.CollisionType collisionType, Vector3 position)
    {
        if (_inactiveLists[(int)collisionType].Count == 0)
        {
            return null;
        }

        var inactiveList = _inactiveLists[(int)collisionType];
        // A random pick varies which prefab appears, since the lists are filled entry by entry.
        int index = UnityEngine.Random.Range(0, inactiveList.Count);
        Traffic traffic = inactiveList[index];
        _inactiveLists[(int)collisionType].RemoveAt(index);
        _activeList.Add(traffic);

        // The car is placed and turned 180 degrees about the vertical axis before SetActive, so
        // its OnEnable already runs at the spawn pose.
        traffic.transform.position = position;
        traffic.transform.rotation = Quaternion.Euler(new Vector3(0,180,0));
        traffic.GetComponent<CarController>().enabled = true;
        // Resets the body's centre of mass and inertia to the values computed from its colliders
        // before reuse.
        traffic.GetComponent<Rigidbody>().ResetCenterOfMass();
        traffic.GetComponent<Rigidbody>().ResetInertiaTensor();
        traffic.gameObject.SetActive(true);
        return traffic;
    }

    /// <summary>
    /// Destroys a traffic object and places in the inactive pool
    /// </summary>
    /// <param name="traffic"></param>
    public void Destroy(Traffic traffic)
    {
        if (traffic == null)
        {
            return;
        }

        // Only an active object goes back to the inactive list, so a second Destroy, or one after
        // DeactivateAll, can't list it twice.
        if (_activeList.Remove(traffic))
        {
            _inactiveLists[(int)traffic.collisionType].Add(traffic);
        }
        traffic.gameObject.SetActive(false);
    }

    /// <summary>
    /// Number of active traffic objects, filtered by [collisionType]
    /// </summary>
    public int GetActiveCount(Traffic.CollisionType collisionType)
    {
        var count = 0;
        for (int i = 0; i < _activeList.Count; i++)
        {
            if (_activeList[i].collisionType == collisionType)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// This is the live list, not a copy: Create and Destroy change it under any caller holding it.
    /// </summary>
    public List<Traffic> ActiveList { get { return _activeList; } }
}
