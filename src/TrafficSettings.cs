/*
 * Tuning read by Traffic: speeds in km/h, a lane-change decision distance range with Begin as its
 * upper bound, and ranges for the delay and the maneuver time.
 */
using UnityEngine;

[CreateAssetMenu(fileName="common", menuName="TrafficSettings")]
public class TrafficSettings : ScriptableObject
{
    public float minSpeed = 5.0f;
    public float maxSpeed = 10.0f;
    public float distanceManeuverDecisionBegin = 50;
    public float distanceManeuverDecisionEnd = 20;
    public float timeBeforeManeuverMin = 0.5f;
    public float timeBeforeManeuverMax = 2.5f;
    public float timeForManeuverMin = 0.2f;
    public float timeForManeuverMax = 0.4f;
}
