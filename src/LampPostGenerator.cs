/*
 * Keeps a moving window of lamp posts around the main camera along the z axis, switching sides of
 * the road after each post. Each LateUpdate, Process returns posts more than distanceToKill behind
 * the camera to GameObjectPool and takes new ones from it until the next spawn position is
 * distanceToSpawn ahead. _entries holds the live posts in spawn order, which is also ascending z.
 * Reset hands every post back and restarts spawning at z 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class LampPostGenerator : SingletonMonoBehaviour<LampPostGenerator>
{
    [SerializeField] private MeshRenderer prefab;
    [SerializeField] private float distanceToCenter;
    [SerializeField] private float distanceBetween;
    [SerializeField] private float distanceToSpawn;
    [SerializeField] private float distanceToKill;

    /// <summary>
    /// Flips after every spawn and is not touched by Reset, so the sides keep alternating across a
    /// reset.
    /// </summary>
    private bool _isLeft;
    private float _nextSpawnPosition;

    private struct Entry
    {
        public float zOffset;
        public MeshRenderer inst;
    }

    private List<Entry> _entries = new List<Entry>();

    private void LateUpdate()
    {
        Process();
    }

    public void Reset()
    {
        // The posts go back to the pool before they are forgotten.
        foreach (var entry in _entries)
        {
            GameObjectPool.Destroy(entry.inst);
        }
        _entries.Clear();
        _nextSpawnPosition = 0;
        Process();
    }

    private void Process()
    {
        if (Camera.main == null)
        {
            return;
        }

        var zCamera = Camera.main.transform.position.z;

        // Kill dead sections
        for (int i = 0; i < _entries.Count; )
        {
            if (_entries[i].zOffset < zCamera - distanceToKill)
            {
                GameObjectPool.Destroy(_entries[i].inst);
                _entries.RemoveAt(0);
            }
            else
            {
                i++;
            }
        }

        // Spawn new sections
        while (_nextSpawnPosition < zCamera + distanceToSpawn)
        {
            var newInst = GameObjectPool.Create(prefab);
            if (_isLeft)
            {
                newInst.transform.position = new Vector3(-distanceToCenter, 0, _nextSpawnPosition);
                newInst.transform.rotation = Quaternion.Euler(0, -90, 0);
            }
            else
            {
                newInst.transform.position = new Vector3(distanceToCenter, 0, _nextSpawnPosition);
                newInst.transform.rotation = Quaternion.Euler(0, 90, 0);
            }
            _isLeft = !_isLeft;

            _entries.Add(new Entry
            {
                zOffset = _nextSpawnPosition,
                inst = newInst
            });
            _nextSpawnPosition += distanceBetween;
        }
    }
}
