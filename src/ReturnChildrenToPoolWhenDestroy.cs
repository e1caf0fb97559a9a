/*
 * Puts objects under a new keeper GameObject, placed under the first object's former parent. The
 * keeper destroys itself once it has no children left. When it is destroyed, any children still
 * under it are reparented to the pool object, if one is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReturnChildrenToPoolWhenDestroy : MonoBehaviour
{
    public GameObject pool;
    
    void Update()
    {
        if (transform.childCount == 0)
        {
            Destroy(gameObject);
        }
    }
    void OnDestroy()
    {
        // Iterates backward because reparenting removes each child from this transform, which
        // shifts the indices.
        if((bool)pool)
            for (int i = transform.childCount - 1; i >= 0; --i)
                transform.GetChild(i).parent = pool.transform;
    }
    
    public static GameObject Wrap(GameObject obj, GameObject pool)
    {
        return Wrap(new List<GameObject>(){obj}, pool);
    }
    
    public static GameObject Wrap(List<GameObject> objects, GameObject pool)
    {
        var keeper = new GameObject("ReturnObjectsTo" + pool.name);
        var event_keeper = keeper.AddComponent<ReturnChildrenToPoolWhenDestroy>();
        event_keeper.pool = pool;
        if (objects.Count > 0)
        {
            event_keeper.transform.parent = objects[0].transform.parent;
        }
        foreach (var obj in objects)
        {
            obj.transform.parent = event_keeper.transform;
        }
        return event_keeper.gameObject;
    }
}
