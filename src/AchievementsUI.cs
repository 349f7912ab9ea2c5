/*
 * Persistent singleton that hosts the profile window and the achievement notifications. On Start
 * it picks the portrait or landscape profile window from the screen size, loads achievement data,
 * and subscribes to the unlock and level-up events. Each event shows a short notification with
 * ShowProfileWindow as its callback. Opening the window brings this canvas to the front and pauses
 * the game; Escape or CloseProfileWindow undoes both. With debug set, OnGUI draws buttons that add
 * progress, XP and gold.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsUI : MonoBehaviour {

	public ProfileWindow profileWindowHorizontal;
	public ProfileWindow profileWindowVertical;
	private ProfileWindow profileWindow;

	public AchievementPanel notification;

	public bool debug = false;
	public static AchievementsUI Instance;

    private Vector2 scrollPos = new Vector2();
    private Canvas canvas;

    void Awake()
	{
		// Only the first instance survives scene loads; any later copy destroys its own
		// GameObject.
		if (Instance != null)
		{
			Destroy(this.gameObject);
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
        canvas = GetComponent<Canvas>();
    }

    void Start()
	{
	    // Orientation is sampled once here, so later rotation does not switch windows.
	    profileWindow = Screen.height > Screen.width ? profileWindowVertical: profileWindowHorizontal;
		notification.gameObject.SetActive(false);
		AchievementsManager.LoadAchievements();
		AchievementsManager.OnUnlock += ShowNotify;
		AchievementsManager.OnLevelUp += ShowLevelUpNotify;

	}

    void Update()
    {
        // Escape closes the window only while this canvas is UIManager's top window, so it does
        // not act behind another window.
        if (UIManager.isTopWindow(canvas))
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseProfileWindow();
            }
        }
    }

    public void ShowNotify(Achievement ach)
	{
		UINotification.ShowNotification(null, XLocalization.Get("Achievement obtained") + '\n' + XLocalization.Get(ach.name), 3f, false, Instance.ShowProfileWindow, UINotificationParameters.TopSmall);
    }

	public void ShowLevelUpNotify(int level)
	{
		// level is the zero-based index passed by OnLevelUp, so 1 is added for display.
		string levelUpMessage = XLocalization.Get("Level Up!") + '\n' + XLocalization.Get("Your level now is") + " " + (level + 1).ToString();
		UINotification.ShowNotification(null, levelUpMessage, 3f, false, Instance.ShowProfileWindow, UINotificationParameters.TopSmall);
	}

	/// <summary>
	/// Setup rebuilds the achievement rows each time the window opens, so they show current state.
	/// </summary>
	public void ShowProfileWindow()
    {
		profileWindow.gameObject.SetActive(true);
		profileWindow.Setup();
        UIManager.SetToFront(canvas);
        AppInfo.Instance.Pause = true;
    }

	public void CloseProfileWindow()
    {
		profileWindow.gameObject.SetActive(false);
        AppInfo.Instance.Pause = false;
        UIManager.Remove(canvas);
    }

	void OnGUI()
	{
		if (!debug)
			return;

		GUI.Label(new Rect(0, 0, 100, 50), "Achievements Debug Mode");
		if (AchievementsManager.achs.Count > 0)
		{
            // Starting a list of achievements.
            scrollPos = GUI.BeginScrollView
                (new Rect(0, 50, Screen.width / 5, Screen.height/2), 
                    scrollPos,
                    new Rect(0, 0, Screen.width / 5, 30 * AchievementsManager.achs.Count),
                    false, true);

			// Enumerate every achievement.
			for (int i = 0; i < AchievementsManager.achs.Count; i++)
			{
				// Each button row is 30 pixels high at y = 30 * i, matching the content height
				// given to the scroll view; a click adds one progress point through the manager,
				// so unlock events fire as in play.
				if (GUI.Button(new Rect(0, 30 * i, Screen.width / 5, 30), AchievementsManager.achs[i].id + " : "+ 
					AchievementsManager.achs[i].CurrentProgress + "/" + 
					AchievementsManager.achs[i].MaxProgress))
				{
					AchievementsManager.AddProgress(AchievementsManager.achs[i].id, 1);
				}
			}

			//Ending scrollview
			GUI.EndScrollView(true);
		}


		// Add 10k XP
		if (GUI.Button (new Rect (Screen.width - Screen.width / 5, 0, Screen.width / 5, 50),
			    AchievementsManager.CurrentXP + "/" + AchievementsManager.XPToNextLevel + "\n Player Level: " +
			    (AchievementsManager.CurrentLvl + 1).ToString ())) {
			// Goes through AddXP, so level-ups and their notifications run as in play.
			AchievementsManager.AddXP (10000);
			Debug.Log ("Added 10000 XP");
		}


		if (GUI.Button(new Rect(Screen.width - Screen.width / 5, 50, Screen.width / 5, 50), "Gold: " + AchievementsManager.CurrentGold.ToString()))
        {
			AchievementsManager.AddGold(10000);
            Debug.Log("Added 10000 Gold");
        }
    }


	public void ShopButton_OnClick(){
		ShopUI.Show ();
		Facebook.Unity.FB.LogAppEvent("OpenShop");
	}

	public void ShareButton_OnClick(){
		
		SharingUI.Instance.Show ("Share with friends", string.Empty, string.Empty, string.Format ("I got {0} experience points in this game", AchievementsManager.CurrentXP.ToString()), null, null);
	}

	public void LeaderboardButton_OnClick(){
		MultiplayerPanel.ShowLeaderboard ();
	}
}
