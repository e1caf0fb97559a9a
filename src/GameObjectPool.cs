/*
 * Holds pre-built, inactive copies of the prefabs listed in the inspector, and adds GameObject
 * extension helpers. Awake builds maxCount inactive children for each entry. Two maps hold the
 * state: each prefab maps to its inactive instances, and each active instance maps back to its
 * prefab so it can be returned to the right list. The static Create and Destroy methods forward to
 * the singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class GameObjectPool : SingletonMonoBehaviour<GameObjectPool>
{
    /// <summary>
    /// Returns null when no pool exists, so callers must handle a null result.
    /// </summary>
    public static T Create<T>(T prefab) where T : Component
    {
        if (_instance == null)
        {
            return null;
        }
        return _instance.CreateInternal<T>(prefab);
    }

    /// <summary>
    /// Does nothing without a pool, for a null instance, or for an instance this pool did not hand
    /// out.
    /// </summary>
    public static void Destroy<T>(T inst) where T : Component
    {
        if (_instance != null && inst != null)
        {
            _instance.DestroyInternal<T>(inst);
        }
    }

    /// <summary>
    /// Moves every active instance back to its prefab's list and deactivates it. It then reparents
    /// each inactive instance under the pool, including ones that were moved elsewhere while in
    /// use.
    /// </summary>
    public void DeactivateAll()
    {
        foreach (var active in _activeCollection)
        {
            _inactiveCollection[active.Value].Add(active.Key);
            active.Key.SetActive(false);
        }
        _activeCollection.Clear();
        foreach (var obj in _inactiveCollection)
        {
            foreach (var gameObj in obj.Value)
            {
                if (gameObj.transform.parent != transform)
                {
                    gameObj.transform.parent = transform;
                }
            }
        }
    }
    
    [SerializeField]
    private List<Entry> _entries = new List<Entry>();

    private Dictionary<GameObject, List<GameObject>> _inactiveCollection = new Dictionary<GameObject, List<GameObject>>();
    private Dictionary<GameObject, GameObject> _activeCollection = new Dictionary<GameObject, GameObject>();

    protected virtual void Awake()
    {
        foreach (Entry entry in _entries)
        {
            // A prefab listed in two entries makes Dictionary.Add throw, so each prefab may appear
            // only once.
            List<GameObject> list = new List<GameObject>(entry.maxCount);
            for (int i = 0; i < entry.maxCount; ++i)
            {
                GameObject go = Object.Instantiate(entry.prefab);
                go.transform.parent = transform;
                go.SetActive(false);
                list.Add(go);
            }
            _inactiveCollection.Add(entry.prefab, list);
        }
    }

    /// <summary>
    /// The instance is deactivated and added back to its prefab's list, but it keeps its current
    /// parent until DeactivateAll.
    /// </summary>
    private void DestroyInternal<T>(T inst) where T : Component
    {
        GameObject prefab = null;
        if (_activeCollection.TryGetValue(inst.gameObject, out prefab))
        {
            _activeCollection.Remove(inst.gameObject);
            inst.gameObject.SetActive(false);
            _inactiveCollection[prefab].Add(inst.gameObject);
        }
    }


    [System.Serializable]
    private class Entry
    {
        public GameObject prefab = null;
        public int maxCount = 1;
    }
}


public static class GameObjectUtils
{
    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        var component = gameObject.GetComponent<T>();
        if (component == null)
        {
            component = gameObject.AddComponent<T>();
        }
        return component;
    }

    public static void DestroyAllChildren(this GameObject gameObject)
    {
        DestroyAllChildren(gameObject.transform);
    }

    /// <summary>
    /// Iterating forward works because Object.Destroy defers removal to the end of the frame, so
    /// childCount and the indices do not change during the loop.
    /// </summary>
    public static void DestroyAllChildren(this Transform transform)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            Object.Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// Iterates backward because DestroyImmediate removes each child at once, which shifts later
    /// indices down.
    /// </summary>
    public static void DestroyAllChildrenImmediate(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            Transform t = transform.GetChild(i);
            Object.DestroyImmediate(t.gameObject);
        }
    }

    /// <summary>
    /// Looks up only non-public instance fields on the runtime type. A private field declared on a
    /// base class is not found, GetField then returns null, and SetValue throws.
    /// </summary>
    public static void SetPrivateValue<T>(this UnityEngine.Object obj, string fieldName, T value)
    {
        var field = obj.GetType().GetField(fieldName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        field.SetValue(obj, value);
    }

    public static T GetPrivateValue<T>(this UnityEngine.Object obj, string fieldName)
    {
        var field = obj.GetType().GetField(fieldName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        return (T)field.GetValue(obj);
    }
}
