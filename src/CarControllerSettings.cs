/*
 * Asset with the flare prefab, the three flare colors CarController switches between, and the
 * blink period in seconds.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "common", menuName = "CarControllerSettings")]
public class CarControllerSettings : ScriptableObject
{
    public SelsarioFlare flarePrefab;

    public Color32 flareColorInvisible;

    public Color32 flareColorStopLight;

    public Color32 flareColorTurnLight;

    public float flareBlinkPeriod = 0.8f;
}
