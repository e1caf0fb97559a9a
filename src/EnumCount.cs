/// <summary>
/// Number of values declared in enum T, counted once per type.
/// </summary>
public static class EnumCount<T> where T : struct
{
    public static readonly int Count = System.Enum.GetValues(typeof(T)).Length;
}
