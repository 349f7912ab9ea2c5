using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// The player's parameters in one place (inst). Each mirrors the value it stands for: Money is the
/// gold of AchievementsManager, Expirence its XP, Max_health a hundredth of the CharLife maximum,
/// Max_stamina the character's stamina maximum.
/// </summary>
public class CharParameters_Kostil : MonoBehaviour
{
    public static CharParameters_Kostil inst;

    public CharLife clf;
    public GTAThirdPersonCharacter tpc;

    public float Max_health
    {
        get { return clf.MaxHealth / 100f; }
    }

    public float Max_stamina
    {
        get { return tpc.staminaMaxParam; }
    }

    public int Expirence
    {
        get { return AchievementsManager.CurrentXP; }
    }

    public int Money
    {
        get { return AchievementsManager.CurrentGold; }
        set
        {
            if (value > AchievementsManager.CurrentGold)
                AchievementsManager.AddGold(value - AchievementsManager.CurrentGold);
            else
                AchievementsManager.RemoveGold(AchievementsManager.CurrentGold - value);
        }
    }

    void Awake()
    {
        inst = this;
        clf = GetComponent<CharLife>();
        tpc = GetComponent<GTAThirdPersonCharacter>();
    }
}
