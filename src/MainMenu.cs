/*
 * Runs the main menu as a small state machine in which every screen change goes through
 * ChangeState, which stores the new State and turns on only the matching panel. Start sets up the
 * buttons and runs Loading, which either shows a no-connection notice or hands off to BackButton.
 * BackButton is the shared transition table used at startup, by the Escape key and by UI buttons.
 * Static flags remember per run whether the no-internet notice and the Social screen were shown,
 * while two PlayerPrefs-backed properties keep the ad and privacy flags between launches.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;public class MainMenu : MonoBehaviour
{public enum State
    {Init,
        Social,
        Email,
        Menu,
        Settings,
        Levels,
        Loading,
        Exit,
        Privacy,
    }public UnityEngine.GameObject initPanel;
    public UnityEngine.GameObject mainPanel;
    public UnityEngine.GameObject settingsPanel;
    public UnityEngine.GameObject levelsPanel;
    public UnityEngine.GameObject exitPanel;
    public UnityEngine.GameObject loadingPanel;
    public UnityEngine.GameObject socialPanel;
    public UnityEngine.GameObject emailPanel;
    public UnityEngine.GameObject facebookButtonH;
    public UnityEngine.GameObject facebookButtonV;
    public UnityEngine.GameObject itwusButton;
    public UnityEngine.GameObject shopButton;
    public UnityEngine.GameObject privacyPolicyPanel;

    public Button exitButton;
    /// <summary>
    /// requireInternet enables the one-time no-connection notice in Loading, and login enables the
    /// sign-up step when leaving Init.
    /// </summary>
    public bool tutorial = false;    public bool requireInternet = false;    public bool login = false;    public Text notify;
    public GameObject confirmButton;
    public InputField emailInputField;
    public GameObject privacyPolicyAcceptImage;
    /// <summary>
    /// Static fields outlive a reload of the menu scene, so the notice and the Social screen each
    /// appear at most once per run.
    /// </summary>
    private static bool noInternetWindowShowed;
    private static bool socialPanelShowed = false;
    public OpenURL followUsButton;
    public OpenURL moreAppsButton;
    public State state;
    public static MainMenu Instance;
    private Canvas canvas;
    /// <summary>
    /// Stored as 0 or 1 in PlayerPrefs. It stays false until Social is first left, so the first
    /// exit from Social never shows an interstitial and later exits do.
    /// </summary>
    private static bool ShowDiscardADS
    {
        get { return PlayerPrefs.GetInt("ShowDiscardADS", 0) == 1; }
        set
        {
            PlayerPrefs.SetInt("ShowDiscardADS", value ? 1 : 0);
        }
    }
    /// <summary>
    /// Persisted 0 or 1 flag, written when the privacy screen is left through BackButton and read
    /// when Settings is shown.
    /// </summary>
    private static bool AcceptPrivacyPolicy
    {
        get { return PlayerPrefs.GetInt("AcceptPrivacyPolicy", 0) == 1; }
        set
        {
            PlayerPrefs.SetInt("AcceptPrivacyPolicy", value ? 1 : 0);
        }
    }
    void Awake()
    {
        Instance = this;
        Languages.Init();
        // Cached for Update's per-frame top-window check.
        canvas = GetComponent<Canvas>();
    }    void Start()
    {shopButton.SetActive(Shop.Instance.useShop);                AppInfo.Instance.Pause = false;

        // The exit button is shown only on Windows, macOS and Linux desktop players.
        UIManager.SetToFront(GetComponent<Canvas>());        Loading();        exitButton.gameObject.SetActive(Application.platform == RuntimePlatform.WindowsPlayer
            || Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.LinuxPlayer);

        followUsButton.URL = AppInfo.Instance.FacebookPublicUrl;
        moreAppsButton.URL = AppInfo.Instance.AccountUrl;
    }        void Update()
    {        if (UIManager.isTopWindow(canvas))
        {
            AppInfo.Instance.Pause = false;
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                BackButton();
            }
        }    }        private void Loading()
    {
        // Keeps the screen awake and the app running while unfocused.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;        
        Application.runInBackground = true;
        AppInfo.Instance.Pause = false;        initPanel.SetActive(true);        mainPanel.SetActive(false);
        settingsPanel.SetActive(false);
        levelsPanel.SetActive(false);
        // The notice appears only if requireInternet is set, nothing is reachable and it hasn't
        // shown this run. In that case the state stays Init with the confirm button visible. A
        // second load skips it and goes to BackButton.
        exitPanel.SetActive(false);        notify.text = XLocalization.Get("Loading");        confirmButton.SetActive(false);        if (requireInternet && Application.internetReachability == NetworkReachability.NotReachable  && !noInternetWindowShowed)
        {
            notify.text = XLocalization.Get("WifiConnectionRequire");
            confirmButton.SetActive(true);            noInternetWindowShowed = true;        }        else
        {
            BackButton();        }    }    public void PlayButton()
    {
        // An interstitial is requested on every press. With levels the list opens; otherwise level
        // 0 loads at once.
        AdsManager.Instance.ShowInterstitial();        if (LevelsManager.HasLevels)
        {
            state = State.Levels;
            LevelsButton();        }
        else
        {
            LoadLevel(0);        }
    }    public void LoadLevel(int id)
    {
        // Switches to the loading panel before the level load starts.
        ChangeState(State.Loading);        LevelsManager.LoadGameLevel(id);    }
    public void LevelsButton()
    {
        ChangeState(State.Levels);    }    public void SettingsButton()
    {
        AdsManager.Instance.ShowInterstitial();        ChangeState(State.Settings);    }
    public void AchievementsButton()
    {
        MediatorUnityAnalytics.ClickButton("achievements_button");        if (AchievementsUI.Instance != null)
        {
            AchievementsUI.Instance.ShowProfileWindow();        }
    }
    public void ExitButton()
    {
        MediatorUnityAnalytics.ClickButton("exit_button");
        Application.Quit();
    }
    public void BackButton()
    {
        // Examples from the table: Menu goes to Exit, Exit goes to Menu, Email goes to Social, and
        // Privacy goes to Settings.
        MediatorUnityAnalytics.ClickButton("back_button");        switch (state)
        {
            case State.Init:
                // Social is chosen only when login is on, the user is unregistered and Social
                // hasn't shown this run. For example, login true, unregistered, first load goes to
                // Social, and any reload goes to Menu.
                if (!login || AppUsers.IsRegistered || socialPanelShowed)                {
                    ChangeState(State.Menu);
                }
                else
                {
                    ChangeState(State.Social);                }
                break;
            case State.Social:
                ChangeState(State.Menu);
                // The ad check reads the flag before it is set, so the first exit from Social
                // shows no ad.
                if (AdsManager.Instance != null && ShowDiscardADS)
                {
                    AdsManager.Instance.ShowInterstitial();
                }
                ShowDiscardADS = true;
                break;
            case State.Email:
                ChangeState(State.Social);
                break;
            case State.Menu:
                ChangeState(State.Exit);                break;
            case State.Levels:
                ChangeState(State.Menu);                break;

            case State.Settings:
                ChangeState(State.Menu);                break;
            case State.Exit:
                ChangeState(State.Menu);                break;
            case State.Privacy:
                // Leaving the privacy screen counts as accepting the policy.
                AcceptPrivacyPolicy = true;
                ChangeState(State.Settings);
                break;
        }    }
    private void ChangeState(State state)
    {
        // Every panel is recomputed from the one state, so exactly one of the nine panels is
        // active afterwards.
        this.state = state;
        initPanel.SetActive(state == State.Init);
        mainPanel.SetActive(state == State.Menu);
        settingsPanel.SetActive(state == State.Settings);
        levelsPanel.SetActive(state == State.Levels);
        exitPanel.SetActive(state == State.Exit);
        loadingPanel.SetActive(state == State.Loading);
        socialPanel.SetActive(state == State.Social);
        emailPanel.SetActive(state == State.Email);

        privacyPolicyPanel.SetActive(state == State.Privacy);        switch (state)
        {
            case State.Init:
                break;
            case State.Social:
                // Recorded so that a later Init in this run goes straight to Menu.
                socialPanelShowed = true;
                break;
            case State.Email:                break;
            case State.Menu:                break;
            case State.Levels:
                break;
            case State.Settings:
                privacyPolicyAcceptImage.SetActive(AcceptPrivacyPolicy);
                break;
            case State.Exit:
                break;
        }
    }
    public void FBButton_OnClick()
    {
        MediatorUnityAnalytics.ClickButton("FBButton_OnClick");        if (AppUsers.Instance != null)
        {
            // On success FBHandleSuccess returns to the menu and posts a share. No failure
            // callback is passed.
            AppUsers.Instance.LoginFBAndRegisterUser(FBHandleSuccess, null);
        }
        if (Facebook.Unity.FB.IsInitialized)
            Facebook.Unity.FB.LogAppEvent("TryToRegisterFacebook");
    }
    public void EmailButton_OnClick()
    {
        ChangeState(State.Email);
    }
    public void ConfirmEmailButton_OnClick()
    {
        var email = emailInputField.text;
        // Invalid input overwrites the field with a message and skips registration. The Facebook
        // event is logged either way when the SDK is initialized.
        if (new RegexUtilities().IsValidEmail(email))
        {
            AppUsers.Instance.LoginEmailAndRegisterUser(email, EmailHandleSuccess, null);
        }
        else
        {
            emailInputField.text = "Invalid e-mail...";
        }

        if (Facebook.Unity.FB.IsInitialized)
            Facebook.Unity.FB.LogAppEvent("TryToRegisterEMail");
    }
    private void FBHandleSuccess()
    {
        ChangeState(State.Menu);
        // The shared text embeds AppInfo's AppUrl.
        Sharing.Instance.FBShare(string.Format("I play this cool game. {0} #mobilegames ", AppInfo.Instance.AppUrl));
    }    private void EmailHandleSuccess()
    {
        ChangeState(State.Menu);
    }
    public void ITWUSButton_OnClick()
    {
        LevelLoader.Instance.LoadLevel("ITWUS", false);
    }
    public void ShopButton_OnClick()
    {
        ShopUI.Show();
    }
    public void LeaderboardButton_OnClick()
    {
        MediatorUnityAnalytics.ClickButton("LeaderboardButton_OnClick");
        MultiplayerPanel.ShowLeaderboard();
    }
    public void VKButton_OnClick()
    {
        // Only records the click.
        MediatorUnityAnalytics.ClickButton("VKButton_OnClick");
    }
    public void CollectionButton_OnClick()
    {
        CollectionUI.ShowStatic();
    }
    public void OpenPrivacyPolicyButton_OnClick()
    {
        // The policy panel stays up until BackButton marks it accepted and returns to Settings.
        ChangeState(State.Privacy);
    }}
