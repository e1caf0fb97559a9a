/*
 * Serialized tile array; StaticSceneGenerator picks a random entry for each new segment.
 */
using UnityEngine;

public class StaticSceneTileLibrary : ScriptableObject 
{
    public StaticSceneTile[] tiles { get{ return _data; } }

    [SerializeField]
    private StaticSceneTile[] _data;
}
