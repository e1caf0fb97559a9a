/*
 * Pickup with a type and an amount, stored as an ObscuredInt and read as an int. It can be placed
 * at ground height (y is 0 after Awake) and raises OnCollect when NotifyCollect is called with a
 * subscriber.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Collectible : MonoBehaviour
{
    public event Action OnCollect;

    [SerializeField]
    private CollectibleType _type;
    public CollectibleType type { get { return _type; } }

    [SerializeField]
    private ObscuredInt _amount = 1;
    public int amount { get { return _amount; } }

    private float y;

    private void Awake()
    {
        y = 0;
    }

    public void PlaceOnGround(float x, float z)
    {
        transform.position = new Vector3(x, y, z);
    }

    public void NotifyCollect()
    {
        if(OnCollect != null)
            OnCollect();
    }
}
