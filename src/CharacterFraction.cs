/// <summary>
/// Character sides: StandartNPC is 0, Enemy is 1 and Player is 2.
/// </summary>
public enum CharacterFraction
{
    StandartNPC = 0,
    Enemy,
    Player
}
