/// <summary>
/// Engagement modes from NONE to AUTOMATIC, valued 0 to 3 in declaration order.
/// </summary>
public enum IAPEngagementType
{
    NONE,
    OVERLAY,
    END_CARD,
    AUTOMATIC
}
