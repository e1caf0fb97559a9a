/// <summary>
/// Exposes Road.LaneCount as the compile-time constant numberOfLanes.
/// </summary>
public static class RoadHelper
{
    public const int numberOfLanes = Road.LaneCount;
}
