using UnityEngine;
using System.Collections.Generic;

public partial class GameObjectPool
{
    /// <summary>
    /// Hands out a free instance of the prefab, or a new one under the pool when none is free; a
    /// prefab without an entry gets its free list here. Instances destroyed while free, e.g. along
    /// with a parent they were attached to, are dropped. A null prefab gives null.
    /// </summary>
    private T CreateInternal<T>(T prefab) where T : Component
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject key = prefab.gameObject;
        List<GameObject> free;
        if (!_inactiveCollection.TryGetValue(key, out free))
        {
            free = new List<GameObject>();
            _inactiveCollection.Add(key, free);
        }

        GameObject go = null;
        while (go == null && free.Count > 0)
        {
            go = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
        }
        if (go == null)
        {
            go = Object.Instantiate(key);
            go.transform.parent = transform;
        }

        _activeCollection.Add(go, key);
        go.SetActive(true);
        return go.GetComponent<T>();
    }
}
