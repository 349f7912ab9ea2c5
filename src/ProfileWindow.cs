/*
 * Profile screen listing every achievement as an AchievementPanel, together with the player's
 * level, gold, XP bar and editable name. Setup destroys the previous rows and builds new ones, and
 * panels call it again after a claim so the list reflects the new state. While the window is
 * enabled, Update keeps the game paused on every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ProfileWindow : MonoBehaviour {

	public Text playerLvlField;
	public Text playerGoldField;
	public Image playerXPBar;
	public InputField playerNameField;

	public GameObject achievementsContainer;
	public AchievementPanel achievementPrefab;
	public GameObject shopButton;

	private List<AchievementPanel> achievementPanels = new List<AchievementPanel>();

    void Update()
    {
        AppInfo.Instance.Pause = true;
    }

    public void Setup()
	{
		// Old rows are destroyed before new ones are built, so repeated Setup calls do not stack
		// duplicates.
		if (achievementPanels.Count > 0) {
			foreach (var panel in achievementPanels) {
				Destroy (panel.gameObject);
			}
		}
		achievementPanels.Clear ();
		for (int i = 0; i < AchievementsManager.achs.Count; i++) {
			var p = Instantiate (achievementPrefab);
			p.transform.SetParent (achievementsContainer.transform);
			p.transform.localScale = Vector3.one;
			p.Setup (AchievementsManager.achs [i]);
			achievementPanels.Add (p);
			playerLvlField.text = (AchievementsManager.CurrentLvl + 1).ToString ();
			playerGoldField.text = AchievementsManager.CurrentGold.ToString ();

		}
		// Fills the bar with XP gained since the current level began divided by the next
		// threshold; e.g. floor 100, next 300 and XP 200 give 100/300.
		playerXPBar.fillAmount = (float)(AchievementsManager.CurrentXP - AchievementsManager.CurrentXPFloor) / AchievementsManager.XPToNextLevel;
		playerNameField.text = AppInfo.Instance.PlayerName;

		shopButton.SetActive (Shop.Instance.useShop);
	}

	public void OnEndEditPlayerName(string text)
	{
		AppInfo.Instance.PlayerName = playerNameField.text;
	}
}
