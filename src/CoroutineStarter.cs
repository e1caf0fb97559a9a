/*
 * Lets code without a MonoBehaviour of its own start and stop coroutines. The first call to either
 * static method creates a GameObject named CoroutineStarter, kept across scene loads, that carries
 * an empty behaviour. Every coroutine then runs on that one behaviour.
 */
using UnityEngine;
using System.Collections;

public class CoroutineStarter
{
    private static CoroutineStarter _instance;

    private GameObject _gameObject;
    private CoroutineStarterBehaviour _behaviour;

    private CoroutineStarter()
    {
        _gameObject = new GameObject("CoroutineStarter");
        _behaviour = _gameObject.AddComponent<CoroutineStarterBehaviour>();
        Object.DontDestroyOnLoad(_gameObject);
    }

    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        if (_instance == null)
        {
            _instance = new CoroutineStarter();
        }
        return _instance._behaviour.StartCoroutine(routine);
    }

    public static void StopCoroutine(Coroutine coroutine)
    {
        if (_instance == null)
        {
            _instance = new CoroutineStarter();
        }
        _instance._behaviour.StopCoroutine(coroutine);
    }

    private class CoroutineStarterBehaviour : MonoBehaviour
    {
    }
}
