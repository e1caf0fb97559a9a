/*
 * Tuning asset for VfxAcceleration that can be created from the asset menu. Each Min/Max pair is a
 * Random.Range sampled per stripe, and emitIntensity is sampled per spawn as stripes per second.
 * Palette weights are relative and are divided by their sum.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName="VfxAcceleration", menuName="VfxAcceleration")]
public class VfxAccelerationAsset : ScriptableObject
{
    [System.Serializable]
    public class PaletteEntry
    {
        public Color    color;
        public float    weight;
    }

    public int maxStripesCount;

    public float emitIntensityMin;
    public float emitIntensityMax;

    public float spawnDistanceMin;
    public float spawnDistanceMax;

    public float spawnRadiusMin;
    public float spawnRadiusMax;

    public float endRadiusMin;
    public float endRadiusMax;

    public float lengthMin;
    public float lengthMax;

    public float widthMin;
    public float widthMax;

    public float speedMin;
    public float speedMax;

    public List<PaletteEntry> palette = new List<PaletteEntry>();
}
