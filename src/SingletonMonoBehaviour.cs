using UnityEngine;

/// <summary>
/// One live instance per type: the last one enabled. Subclasses that override OnEnable or OnDisable
/// call the base.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    protected static T _instance;

    public static T instance
    {
        get { return _instance; }
    }

    protected virtual void OnEnable()
    {
        _instance = (T)this;
    }

    protected virtual void OnDisable()
    {
        // Another instance enabled since then stays registered.
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
