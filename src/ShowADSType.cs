/// <summary>
/// Enumerates two choices, always and once, for ShowADSType settings.
/// </summary>
public enum ShowADSType
{
    always,
    once
}
