/// <summary>
/// Lists five UI elements, from carEnterButton to takeGun, as enum values.
/// </summary>
public enum UIElement
{
    carEnterButton,
    superPowerButton,
    hitButton,
    questButton,
    takeGun
}
