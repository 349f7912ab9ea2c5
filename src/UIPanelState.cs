/// <summary>
/// Eight panel states, such as move, fight, inCar and missionComplete.
/// </summary>
public enum UIPanelState
{
    move,
    fight,
    inCar,
    universal,
    character,
    missionComplete,
    missionAccept,
    steelMenu
}
