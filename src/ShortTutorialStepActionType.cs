/// <summary>
/// The kinds of short-tutorial step action; it has two values, pushAnywhere and pushButtons.
/// </summary>
public enum ShortTutorialStepActionType
{
    pushAnywhere,
    pushButtons
}
