/// <summary>
/// Serializable record holding a level ID and an XP amount, with no behavior.
/// </summary>
[System.Serializable]
public class PlayerLevel
{
	public int levelID;
	public int XPToNextLevel;
}
