public static class GlobalConst
{
    /// <summary>
    /// Lanes the traffic generator fills: the five lanes of the road.
    /// </summary>
    public const int TrafficGeneratorPoolSize = Road.LaneCount;
}
