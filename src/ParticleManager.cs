using System.Collections;
using UnityEngine;

/// <summary>
/// Shows pooled car sparks for a while and hands them back to GameObjectPool. Sparks attached to
/// an object are wrapped, so they return to the pool even if that object is destroyed first.
/// </summary>
public class ParticleManager : SingletonMonoBehaviour<ParticleManager>
{
    [SerializeField]
    private ParticleSystem _carSparksPrefab;
    [SerializeField]
    private float _carSparksLifetime = 1.0f;

    /// <summary>
    /// At the first contact, attached to the object hit.
    /// </summary>
    public static void ShowCarSparks(Collision collision)
    {
        if (collision.contacts.Length > 0)
        {
            ShowCarSparks(collision.contacts[0].point, collision.contacts[0].normal, collision.gameObject.transform);
        }
    }

    /// <summary>
    /// Does nothing without a manager, a prefab or a pool. parent may be null.
    /// </summary>
    public static void ShowCarSparks(Vector3 position, Vector3 normal, Transform parent)
    {
        if (_instance == null || _instance._carSparksPrefab == null)
        {
            return;
        }
        ParticleSystem sparks = GameObjectPool.Create(_instance._carSparksPrefab);
        if (sparks == null)
        {
            return;
        }
        sparks.transform.position = position;
        sparks.transform.rotation = normal == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(normal);
        if (parent != null)
        {
            ReturnChildrenToPoolWhenDestroy.Wrap(sparks.gameObject, GameObjectPool.instance.gameObject).transform.parent = parent;
        }
        sparks.Play();
        _instance.StartCoroutine(_instance.Release(sparks));
    }

    private IEnumerator Release(ParticleSystem sparks)
    {
        yield return new WaitForSeconds(_carSparksLifetime);
        if (sparks != null && GameObjectPool.instance != null)
        {
            sparks.Stop();
            // Leaves the wrapper empty, so it destroys itself.
            sparks.transform.parent = GameObjectPool.instance.transform;
            GameObjectPool.Destroy(sparks);
        }
    }
}
