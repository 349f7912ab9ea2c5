/// <summary>
/// Kinds of UI element; Button is the only kind listed.
/// </summary>
public enum UIElementType
{
    Button
}
