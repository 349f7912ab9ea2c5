/*
 * Static registry of achievements and of the player's XP, level and gold. LoadAchievements must
 * run before use: it fills achs from XML and builds the PlayerLevels table of XP thresholds from
 * the level coefficients. AddProgress advances an achievement; on the call that unlocks it, it
 * raises OnUnlock and awards the achievement's XP through AddXP. AddXP climbs levels and raises
 * OnLevelUp once per level gained. XP, level and gold live in PlayerPrefs, and every gold change
 * raises onGoldChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml.Serialization;

public class AchievementsManager
{
    public delegate void UnlockHandler(Achievement ach);
    public static event UnlockHandler OnUnlock;
    public delegate void LevelUpHandler(int level);
    public static event LevelUpHandler OnLevelUp;

    [XmlElement("Achievements")]
    public static List<Achievement> achs = new List<Achievement>();
    private static string achXmlPath = "xml/ach";
    private static string levelsXmlPath = "xml/levels";
    public static PlayerLevelsInfo levelsInfo;
    /// <summary>
    /// XP threshold per level index; index 0 is shown to the player as level 1, which is why
    /// displays add 1.
    /// </summary>
    public static int[] PlayerLevels = new int[99];

    public static Achievement GetAchievementByID(string id)
    {
        return achs.Find((x) => x.id == id);
    }

    public static int CurrentXP
    {
        get
        {
            return PlayerPrefs.GetInt("PlayerXP", 0);
        }
        private set
        {
            PlayerPrefs.SetInt("PlayerXP", value);
        }
    }

    public static event Action onGoldChanged;
    public static int CurrentGold
    {
        get
        {
            return PlayerPrefs.GetInt("PlayerGold", 0);
        }
        private set
        {
            PlayerPrefs.SetInt("PlayerGold", value);
            if (onGoldChanged != null)
                onGoldChanged();
            
        }
    }

    public static int CurrentLvl
    {
        get
        {
            return PlayerPrefs.GetInt("PlayerLevel", 0);
        }
        private set
        {
            PlayerPrefs.SetInt("PlayerLevel", value);
        }
    }

    /// <summary>
    /// Threshold of the level after the current one; at the last index it returns that index's own
    /// threshold because no next entry exists.
    /// </summary>
    public static int XPToNextLevel
    {
        get
        {
            if (CurrentLvl >= PlayerLevels.Length - 1)
                return PlayerLevels[CurrentLvl];
            return PlayerLevels[CurrentLvl + 1];
        }
    }

    /// <summary>
    /// XP at which the current level began, used with XPToNextLevel to fill the profile bar; level
    /// 0 starts at 0.
    /// </summary>
    public static int CurrentXPFloor
    {
        get
        {
            if (CurrentLvl <= 0)
                return 0;
            return PlayerLevels[CurrentLvl];
        }
    }

    /// <summary>
    /// CurrentXP is a running total compared with absolute thresholds. The loop raises the level
    /// one step at a time, firing OnLevelUp and logging a Facebook SDK app event for each step,
    /// until XP falls below the next threshold. At the last level, XP is capped at that level's
    /// threshold. E.g. with a three-entry table 0,100,300 and 350 XP from level 0, the level rises
    /// to 1, then to 2, and XP is capped at 300.
    /// </summary>
    public static void AddXP(int count)
    {
        if (CurrentLvl >= PlayerLevels.Length)
            return;

        CurrentXP += count;
        if (CurrentXP >= XPToNextLevel)
        {
            while (true)
            {
                if (CurrentLvl >= PlayerLevels.Length - 1)
                {
                    CurrentXP = XPToNextLevel;
                    break;
                }
                CurrentLvl++;
                if (OnLevelUp != null)
				    OnLevelUp(CurrentLvl);

				if (Facebook.Unity.FB.IsInitialized) {
					Facebook.Unity.FB.LogAppEvent ("fb_mobile_level_achieved: " + (CurrentLvl+1) + " lvl.");
				}

				if (CurrentLvl >= PlayerLevels.Length || CurrentXP < XPToNextLevel) 
					break;
            }
        }
    }

    /// <summary>
    /// Progress is added only while the achievement is locked, so OnUnlock and the XP reward happen
    /// once per unlock; unknown ids are logged and ignored.
    /// </summary>
    public static void AddProgress(string id, int count)
    {
        Achievement ach = GetAchievementByID(id);
        if (ach != null)
        {
            if (!ach.Unlocked)
            {
                ach.AddProgress(count);
                if (ach.Unlocked)
                {
                    MediatorUnityAnalytics.AchivmentSuccess(ach.name);
                    if (OnUnlock != null)
                        OnUnlock(ach);
                    AddXP(ach.RewardedXP);

					if (Facebook.Unity.FB.IsInitialized) {
						Facebook.Unity.FB.LogAppEvent ("AchievementObtained: " + ach.name +  "[" + ach.id + "]");
					}
                }
            }
        }
        else
        {
            Debug.Log("Achievement with given id not found.");
        }
    }

    /// <summary>
    /// Spends gold only when the balance covers count; otherwise nothing changes and onGoldChanged
    /// is not raised.
    /// </summary>
    public static void RemoveGold (int count)
	{
		if (CurrentGold >= count) {
			CurrentGold -= count;

			if (Facebook.Unity.FB.IsInitialized) {
				Facebook.Unity.FB.LogAppEvent ("fb_mobile_spent_credits" + count + " gold.");
			}
		}
    }

    public static void AddGold(int count)
    {
        CurrentGold += count;
    }

    public static void AddAchievement()
    {
        achs.Add(new Achievement());
    }

    public static void DeleteAchievement(Achievement ach)
    {
        achs.Remove(ach);
    }

    public static void LoadAchievements()
    {
        XmlParse achsXml = new XmlParse(achXmlPath);
        AchievementsManager.achs = achsXml.Load<List<Achievement>>();
        XmlParse levelsXml = new XmlParse(levelsXmlPath);
        levelsInfo = levelsXml.Load<PlayerLevelsInfo>();
        // Each threshold is levelAMod * (i + levelZMod)^levelPow + levelBMod * i + levelCMod,
        // truncated to int.
        for (int i = 0; i < PlayerLevels.Length; i++)
        {
            PlayerLevels[i] = (int)(levelsInfo.levelAMod * Mathf.Pow(i + levelsInfo.levelZMod, levelsInfo.levelPow)
                + levelsInfo.levelBMod * i + levelsInfo.levelCMod); 
        }
    }

    /// <summary>
    /// Writes the achievement definitions and level coefficients back to the same XML paths;
    /// per-player state stays in PlayerPrefs.
    /// </summary>
    public static void Save()
    {
        XmlParse achsXml = new XmlParse(achXmlPath);
        achsXml.Save(AchievementsManager.achs);
        XmlParse levelsXml = new XmlParse(levelsXmlPath);
        levelsXml.Save(levelsInfo);
    }
}
