using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out a precomputed sequence of lanes that does not repeat until every lane has been used.
/// </summary>
public class LaneAllocator
{
    int[] _container;
    int _readOffset;
    List<int> _uniqueList = new List<int>(GlobalConst.TrafficGeneratorPoolSize);

    public LaneAllocator(int maxCount)
    {
        _container = new int[maxCount];
        _readOffset = 0;
    }
    static List<int> _lanesCache = new List<int>(GlobalConst.TrafficGeneratorPoolSize);

    public void Init(int fromLane, int toLane)
    {
        _lanesCache.Clear();
        // Lanes outside 0 to TrafficGeneratorPoolSize-1 are dropped, which can leave fewer lanes
        // than requested.
        for (int i = fromLane; i < toLane; i++)
        {
            if (i >= 0 && i < GlobalConst.TrafficGeneratorPoolSize)
            {
                _lanesCache.Add(i % GlobalConst.TrafficGeneratorPoolSize);
            }
        }
        Init(_lanesCache);
    }

    public void Init(List<int> lanes)
    {
        // With no lanes there is nothing to hand out, so Allocate returns -1 at once.
        _readOffset = lanes.Count > 0 ? 0 : _container.Length;
        _uniqueList.Clear();
        _uniqueList.AddRange(lanes);
        for (int i = _readOffset; i < _container.Length; i++)
        {
            int idx = UnityEngine.Random.Range(0, _uniqueList.Count);
            _container[i] = _uniqueList[idx];
            _uniqueList.RemoveAt(idx);

            // Refills once exhausted; for example lanes {1,2} with maxCount 3 might yield 2,1,2.
            if (_uniqueList.Count == 0)
            {
                _uniqueList.AddRange(lanes);
            }
        }
    }

    public int Allocate()
    {
        if (_readOffset < _container.Length)
        {
            return _container[_readOffset++];
        }
        // Returns -1 once maxCount lanes have been handed out, or at once after an Init with no
        // lanes, until Init runs again.
        return -1;
    }
}
