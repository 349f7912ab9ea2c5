/// <summary>
/// The chosen car-control panel (index into GTAUIManager's car panels).
/// </summary>
public static class GTACarInputTypesMeneger
{
    public static int inputType;
}
