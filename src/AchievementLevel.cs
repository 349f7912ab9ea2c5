/// <summary>
/// Progress target plus gold and XP reward for one level of a MANUAL achievement.
/// </summary>
public class AchievementLevel
{
    public int progress;
    public int gold;
    public int xp;
}
