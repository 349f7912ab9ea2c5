/// <summary>
/// Holds only the ColorArrow enum, which has two values: RED and GREEN.
/// </summary>
public static class JoinArrow
{
    public enum ColorArrow
    {
        RED,
        GREEN
    }
}
