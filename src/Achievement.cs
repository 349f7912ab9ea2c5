/*
 * Describes one achievement whose definition comes from XML and whose per-player state lives in
 * PlayerPrefs, under keys built from the achievement id. Progress, the reward-claimed flag and the
 * level are read and written through PlayerPrefs on every access, so they persist without a
 * separate save step. For repeated achievements, the target progress and the rewards depend on the
 * current level. In FUNCTION mode they come from MathUtils.QuadFunc with per-quantity
 * coefficients; in MANUAL mode they are looked up in achLevels. Otherwise the fixed maxProgress,
 * rewardedXP and rewardedGold fields apply, and Unlocked compares stored progress with whichever
 * target is in effect.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class Achievement
{
    [Serializable]
    public enum CalculatingMethod
    {
        [XmlEnum("MANUAL")]
        MANUAL,
        [XmlEnum("FUNCTION")]
        FUNCTION
    }

    public string id = "id";
    public string name = "name";
    public string description = "description";
    public int rewardedXP = 0;
    public int rewardedGold = 0;
    public int maxProgress = 1;
    public bool repeated = false;
    /// <summary>
    /// Per-level targets and rewards used in MANUAL mode, indexed by currentLevel.
    /// </summary>
    public List<AchievementLevel> achLevels = new List<AchievementLevel>(1);
    
    /// <summary>
    /// FUNCTION makes the next* values come from the coefficient fields below; MANUAL reads them
    /// from achLevels.
    /// </summary>
    public CalculatingMethod calculatingMethod = CalculatingMethod.MANUAL;
    public int progressAMod = 1;
    public int progressBMod = 0;
    public int progressCMod = 0;
    public int progressPow = 2;
    public int progressZMod = 0;
    public int goldAMod = 1;
    public int goldBMod = 0;
    public int goldCMod = 0;
    public int goldPow = 2;
    public int goldZMod = 0;
    public int xpAMod = 1;
    public int xpBMod = 0;
    public int xpCMod = 0;
    public int xpPow = 2;
    public int xpZMod = 0;
    
    public string Description
    {
        get
        {
            return FormattedDescription(description);
        }
    }


    /// <summary>
    /// XmlIgnore keeps this PlayerPrefs-backed state out of the XML; the key includes id, so
    /// changing an id detaches it from its stored progress.
    /// </summary>
    [XmlIgnore]
    public int CurrentProgress
    {
        get
        {
            return PlayerPrefs.GetInt("AchProgress_" + id, 0);
        }
        private set
        {
            PlayerPrefs.SetInt("AchProgress_" + id, value);
        }
    }

    [XmlIgnore]
    public bool rewardReceived
    {
        get
        {
            int received = PlayerPrefs.GetInt("AchReward_" + id, 0);
            if (received == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        set
        {
            PlayerPrefs.SetInt("AchReward_" + id, value ? 1 : 0);
        }
    }

    [XmlIgnore]
    public int currentLevel
    {
        get
        {
            return PlayerPrefs.GetInt("AchLevel_" + id, 0);
        }
        private set
        {
            PlayerPrefs.SetInt("AchLevel_" + id, value);
        }
    }

    /// <summary>
    /// Target used by Unlocked and by the *progress placeholder: the per-level value when repeated,
    /// the fixed maxProgress otherwise.
    /// </summary>
    [XmlIgnore]
    public int MaxProgress
    {
        get
        {
            return repeated ? nextProgress : maxProgress;
        }
    }

    /// <summary>
    /// In MANUAL mode, once currentLevel reaches achLevels.Count there is no entry left and 0 is
    /// returned; e.g. with two levels and currentLevel 2 the target is 0, so Unlocked holds for any
    /// progress of 0 or more.
    /// </summary>
    [XmlIgnore]
    public int nextProgress
    {
        get
        {
            return (calculatingMethod == CalculatingMethod.FUNCTION ? 
                MathUtils.QuadFunc(progressAMod, progressBMod, progressCMod, currentLevel + 1, progressZMod, progressPow) : 
                (currentLevel >= achLevels.Count ? 0 : achLevels[currentLevel].progress));
        }
    }

    [XmlIgnore]
    public int nextGold
    {
        get
        {
            return (calculatingMethod == CalculatingMethod.FUNCTION ?
                MathUtils.QuadFunc(goldAMod, goldBMod, goldCMod, currentLevel + 1, goldZMod, goldPow) :
                (currentLevel >= achLevels.Count ? 0 : achLevels[currentLevel].gold));
        }
    }

    [XmlIgnore]
    public int nextXP
    {
        get
        {
            return (calculatingMethod == CalculatingMethod.FUNCTION ?
                MathUtils.QuadFunc(xpAMod, xpBMod, xpCMod, currentLevel + 1, xpZMod, xpPow) :
                (currentLevel >= achLevels.Count ? 0 : achLevels[currentLevel].xp));
        }
    }

    public int RewardedXP
    {
        get
        {
            return repeated ? nextXP : rewardedXP;
        }
    }

    public int RewardedGold
    {
        get
        {
            return repeated ? nextGold : rewardedGold;
        }
    }

    public bool Unlocked
    {
        get
        {
            return CurrentProgress >= MaxProgress;
        }
    }

    /// <summary>
    /// Progress accumulates across levels: NextLevel does not reset it, so each later level's
    /// target is compared with the running total.
    /// </summary>
    public void AddProgress(int count)
    {
        CurrentProgress += count;
    }

    public void NextLevel()
    {
        currentLevel += 1;
    }

    /// <summary>
    /// Localizes the key first, then substitutes MaxProgress for every *progress token, so the text
    /// follows the current level's target.
    /// </summary>
    private string FormattedDescription(string text)
    {
        string s = XLocalization.Get(text);
        if (s.Contains("*progress"))
        {
            s = s.Replace("*progress", MaxProgress.ToString());
        }
        return s;
    }
}
