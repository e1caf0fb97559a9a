/// <summary>
/// Conversion factors between km/h and m/s; KmHToMs is 1/3.6 rounded.
/// </summary>
public static class Speed
{
	public const float KmHToMs = 0.2777778f;

	public const float MsToKmH = 3.6f;
}
