/*
 * Shows one achievement as a UI row: localized name and description, a background colour for
 * locked or unlocked, a progress bar with a percentage, and a claim button for unclaimed gold.
 * Claiming sets the reward flag and adds gold through AchievementsManager. It may then advance the
 * achievement to its next level, and finally asks the parent ProfileWindow to rebuild every row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AchievementPanel : MonoBehaviour, IPointerClickHandler
{
    public Text nameField;
    public Text descriptionField;
    public Color lockedColor;
    public Color unlockedColor;
    public Achievement achievement;
    public Button rewardButton;
    public Image progressImage;
    public Text progressText;

    public void Setup(Achievement ach)
    {
        if (nameField != null)
        {
            nameField.text = XLocalization.Get(ach.name);
        }
        if (descriptionField != null)
        {
            descriptionField.text = ach.Description;
        }
        GetComponent<Image>().color = ach.Unlocked ? unlockedColor : lockedColor;
        achievement = ach;
        if (rewardButton != null)
        {
            // The button appears only when the achievement is unlocked, not yet claimed, and pays
            // more than 0 gold.
            if (ach.rewardReceived == false && ach.Unlocked && ach.RewardedGold > 0)
            {
                rewardButton.gameObject.SetActive(true);
                rewardButton.GetComponentInChildren<Text>().text = "+" + ach.RewardedGold.ToString();
                rewardButton.onClick.AddListener(() =>
                {
                    ach.rewardReceived = true;
                    AchievementsManager.AddGold(ach.RewardedGold);
                    rewardButton.gameObject.SetActive(false);
                    // Levelled achievements clear the claimed flag and step up a level so the next
                    // target can be earned and claimed; MANUAL ones stop advancing once
                    // currentLevel reaches the end of achLevels.
                    if ((ach.repeated && ach.calculatingMethod == Achievement.CalculatingMethod.FUNCTION) ||
                        (ach.calculatingMethod == Achievement.CalculatingMethod.MANUAL && ach.currentLevel < ach.achLevels.Count))
                    {
                        ach.rewardReceived = false;
                        ach.NextLevel();
                    }
                    GetComponentInParent<ProfileWindow>().Setup();  
                });
            }
            else
            {
                rewardButton.gameObject.SetActive(false);
            }
        }
        if (progressImage != null)
        {
            progressImage.fillAmount = (float)ach.CurrentProgress / ach.MaxProgress;
        }
        if (progressText)
        {
            // Progress can exceed the target, so the percentage is clamped to 0..100; e.g. 3 of 2
            // gives 150, shown as 100 %.
            float progress = ((float)ach.CurrentProgress / ach.MaxProgress) * 100f;
            progressText.text = string.Format("{0} %", Mathf.Clamp((int)progress, 0, 100));
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }
}
