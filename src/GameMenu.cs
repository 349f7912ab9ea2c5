/*
 * Runs the in-level menu. A single State value decides which panels are visible and whether the
 * app is paused. Every button handler, the Escape key and the end-of-level flow change state
 * through ChangeState. OnEnd records the result, unlocks the next level on a win and credits gold
 * and XP. It then either offers a replay or starts a coroutine that shows the completion panel
 * after endDelay seconds. A replay comes from a rewarded video or a Facebook login; each path
 * lowers the replay count and raises OnReplaySuccess.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened GameMenu replaces any earlier one.
    /// </summary>
    public static GameMenu Instance;
    public GameObject gamePanel, pausePanel, endPanel, userPanel, loadingPanel, replayRequestPanel, replayDonePanel, FacebookLoginButton, RewardedVideoButton;
    public Text finalLabel;

    /// <summary>
    /// Seconds that WaitForEndGame waits before switching to Complete.
    /// </summary>
    public float endDelay = 3;

    public enum State { Normal, Pause, Complete, Loading, ReplayRequest, ReplayDone, Sharing }

    public int Gold { get { return gold; } }

    public int XP { get { return xp; } }

    public int Progress { get { return progress; } }

    public bool Won { get { return won; } private set { won = value; } }

    private int gold = 0;

    private int xp = 0;

    private int progress = 0;

    private bool won = false;

    /// <summary>
    /// Set only when the delayed end sequence starts and never cleared in this class, so every
    /// later OnEnd call is ignored.
    /// </summary>
    private bool ending = false;

    /// <summary>
    /// Copied into replaysAmount in Start. With 1, the first loss offers a replay; once that replay
    /// is used, the next loss ends normally.
    /// </summary>
    public int addReplaysAmount=0;

    private int replaysAmount = 0;

    public bool debug = false;

    public State state = State.Normal;

    private Canvas canvas;

    void Awake()
    {
        Instance = this;
        Languages.Init();
        canvas = GetComponent<Canvas>();
    }

    void Start()
    {
        // Creates the achievement UI, ads and user objects from Resources only when the scene has
        // none of them yet.
        if (FindObjectOfType<AchievementsUI>() == null)
        {
            Instantiate(Resources.Load<GameObject>("AchievementUI")).GetComponent<AchievementsUI>();
        }
        if (FindObjectOfType<AdsManager>() == null)
        {
            Instantiate(Resources.Load<GameObject>("Analytics")).GetComponent<AchievementsUI>();
        }
        if (FindObjectOfType<AppUsers>() == null)
        {
            Instantiate(Resources.Load<GameObject>("AppUsers")).GetComponent<AppUsers>();
        }
        ChangeState(State.Normal);
        // The replay budget is reset each time this menu starts.
        replaysAmount = addReplaysAmount;

        UIManager.SetToFront(canvas);

        MediatorUnityAnalytics.LoadGameScene(AchievementsManager.CurrentLvl, AchievementsManager.CurrentGold);

    }

    void Update()
    {
        // Escape is handled only while this canvas is the top window, so it does nothing here
        // while another window sits above it.
        if (UIManager.isTopWindow(canvas))
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                switch (state)
                {
                    case State.Pause:
                        OnBack();
                        break;
                    case State.Normal:
                        OnPause();
                        break;
                    // Declining the replay with Escape goes straight to Complete, without the
                    // interstitial that OnBack shows.
                    case State.ReplayRequest:
                        ChangeState(State.Complete);
                        break;
                    case State.Complete:
                        OnMenu();
                        break;
                }
            }
        }

        // Debug shortcuts simulate endings: F1 is a bare win, F2 adds 1000 gold, F3 adds 1000 gold
        // and 1000 XP, F4 also sets progress 3, and F5 is a loss.
        if (debug)
        {
            if (Input.GetKeyDown(KeyCode.F1))
                OnEnd(true, 0, 0);
            if (Input.GetKeyDown(KeyCode.F2))
                OnEnd(true, 1000, 0);
            if (Input.GetKeyDown(KeyCode.F3))
                OnEnd(true, 1000, 1000);
            if (Input.GetKeyDown(KeyCode.F4))
                OnEnd(true, 1000, 1000, 3);
            if (Input.GetKeyDown(KeyCode.F5))
                OnEnd(false, 0, 0);
        }
    }

    /// <summary>
    /// Level indices are zero-based, so with LevelsCount 10 the last level is index 9.
    /// </summary>
    public bool IsLastLevel { get { return LevelsManager.CurrentLevel == LevelsManager.LevelsCount - 1; } }
    

    public void OnPause()
    {
        ChangeState(State.Pause);

        MediatorUnityAnalytics.ClickButton("onPause");

        if (AdsManager.Instance != null)
            AdsManager.Instance.ShowInterstitial();

    }

    public void OnBack()
    {
        MediatorUnityAnalytics.ClickButton("onBack");

        // From the replay offer, Back counts as declining: it shows an interstitial and goes to
        // the end panel. In any other state it resumes play.
        if (state == State.ReplayRequest)
        {
            if (AdsManager.Instance != null)
                AdsManager.Instance.ShowInterstitial();
            ChangeState(State.Complete);
        }
        else
        {
            ChangeState(State.Normal);
        }

    }

    public void OnRestart()
    {

        MediatorUnityAnalytics.ClickButton("onRestart");
        LevelsManager.LoadGameLevel(LevelsManager.CurrentLevel);

        if (state == State.ReplayRequest && AdsManager.Instance != null)
            AdsManager.Instance.ShowInterstitial();

    }

    public void OnNextLevel()
    {
        // On the last level there is no next level, so the call does nothing.
        if (!IsLastLevel)
            LevelsManager.LoadGameLevel(LevelsManager.CurrentLevel + 1);
    }

    public void OnMenu()
    {

        MediatorUnityAnalytics.ClickButton("onMenu");

        // Read before ChangeState(Loading) overwrites state, so the ad decision still sees the
        // replay offer.
        bool wasReplayRequest = state == State.ReplayRequest;
        LevelsManager.LoadLevel("Menu");
        ChangeState(State.Loading);
        if (wasReplayRequest && AdsManager.Instance != null)
            AdsManager.Instance.ShowInterstitial();

    }

    public void FBButton_OnClick()
    {
        MediatorUnityAnalytics.ClickButton("FBButton_onClick");

        // FBHandleReplaySuccess is passed as the callback that grants the replay. The app event is
        // logged only when the Facebook SDK is initialized.
        if (AppUsers.Instance != null)
            AppUsers.Instance.LoginFBAndRegisterUser(FBHandleReplaySuccess);
        if (Facebook.Unity.FB.IsInitialized)
            Facebook.Unity.FB.LogAppEvent("TryToRegisterFacebook");
    }

    public void RVButton_OnClick()
    {
        MediatorUnityAnalytics.ClickButton("RVButton_onClick");

        // ADHandleReplaySuccess is passed as the callback that grants the replay after the video.
        if (AdsManager.Instance != null)
            AdsManager.Instance.ShowRewardedVideo(ADHandleReplaySuccess);
        if (Facebook.Unity.FB.IsInitialized)
            Facebook.Unity.FB.LogAppEvent("TryToWatchRewardedVideo");
    }

    public delegate void ReplaySuccessDelegate();
    /// <summary>
    /// Raised after either replay path has switched to ReplayDone and lowered replaysAmount; the
    /// null checks cover the case of no subscribers.
    /// </summary>
    public event ReplaySuccessDelegate OnReplaySuccess;

    private void ADHandleReplaySuccess()
    {
        MediatorUnityAnalytics.ClickButton("RV_replay_success");

        MediatorUnityAnalytics.ShowRewardedVideo();

        ChangeState(State.ReplayDone);
        replaysAmount--;
        if (OnReplaySuccess!=null)
            OnReplaySuccess();
        // Once this flag is set and the user is registered, OnEnd stops offering replays.
        UserProfile.RewardedVideoShowed = true;
    }

    private void FBHandleReplaySuccess()
    {
        ChangeState(State.ReplayDone);
        replaysAmount--;
        if (OnReplaySuccess != null)
            OnReplaySuccess();
        Sharing.Instance.FBShare(XLocalization.Get("I play this cool game. " + AppInfo.Instance.AppUrl + " #mobilegames "));
    }

    public void AchievementsButton()
    {
        MediatorUnityAnalytics.ClickButton("AchievementsOpen");

        // Nothing happens if the scene has no AchievementsUI.
        AchievementsUI AchievementsUI = FindObjectOfType<AchievementsUI>();

        //Achievements settings
        if (AchievementsUI != null)
        {
            AchievementsUI.ShowProfileWindow();
        }
    }


    private void ChangeState(State state)
    {
        this.state = state;

        // Each panel is shown only in its own state. gamePanel and userPanel share Normal, and
        // Sharing shows none of these panels.
        gamePanel.SetActive(state == State.Normal);
        pausePanel.SetActive(state == State.Pause);
        endPanel.SetActive(state == State.Complete);
        userPanel.SetActive(state == State.Normal);
        loadingPanel.SetActive(state == State.Loading);
        replayRequestPanel.SetActive(state == State.ReplayRequest);
        replayDonePanel.SetActive(state == State.ReplayDone);

        // Any state other than Normal pauses the app.
        AppInfo.Instance.Pause = state != State.Normal;

        switch (state)
        {
            case State.Normal:
                break;
            case State.Pause:
                break;
            case State.Complete:
                break;
            case State.Loading:
                break;
            case State.ReplayDone:
                break;
            case State.ReplayRequest:
                // The rewarded video button is hidden in the pro version.
                RewardedVideoButton.SetActive(!AppInfo.Instance.proVersion);
                break;
            case State.Sharing:
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Called once per level end; a second call while the end screen is on its way, the replay is
    /// offered or Complete is ignored. progress defaults to -1 when the caller gives none.
    /// </summary>
    public void OnEnd(bool _won, int goldAward = 0, int xpAward = 0, int progress = -1)
    {
        // Drops a repeated report once the end sequence runs, or while the replay offer or end
        // panel is up. ReplayDone is not blocked, so a level resumed after a replay can end again.
        if (ending || state == State.Complete || state == State.ReplayRequest)
        {
            return;
        }

        this.gold = goldAward;
        this.xp = xpAward;
        won = _won;
        this.progress = progress;

        // A win unlocks the next level, CurrentLevel+1.
        if (won)
            LevelsManager.SetStatus(LevelsManager.CurrentLevel+1, true);

        // Gold and XP are credited on losses as well as wins.
        AchievementsManager.AddGold(goldAward);
        AchievementsManager.AddXP(xpAward);

        if (!won)
        {
            DeadController.AddDead();
            MediatorUnityAnalytics.PlayerDied(AchievementsManager.CurrentLvl, DeadController.GetCountDead(), PlayerPrefs.GetInt("CurQuest", -1));
        }


        // A loss offers a replay only while replays remain and the player has either not watched a
        // rewarded video or is not registered. This path returns without setting ending. Example:
        // with replaysAmount 1 and no video watched, a loss goes to ReplayRequest; after a video
        // replay the count is 0, so the next loss takes the delayed end.
        if (replaysAmount > 0)
            if ((!won) && (!UserProfile.RewardedVideoShowed || !AppUsers.IsRegistered))
            {
                ChangeState(State.ReplayRequest);
                return;
            }
        ending = true;
        StartCoroutine(WaitForEndGame(won));
    }

    IEnumerator WaitForEndGame(bool won)
    {
        yield return new WaitForSeconds(endDelay);
        // After the delay, Complete is shown, followed by an interstitial if an AdsManager exists.
        ChangeState(State.Complete);
        if (AdsManager.Instance != null)
            AdsManager.Instance.ShowInterstitial();
    }

    public void ShareButton_OnClick()
    {
        // The share message depends on the last recorded result.
        SharingUI.Instance.Show("Share with friends", string.Empty, string.Empty,
                                (!won ? "I could not win this game , you try!" : "I won in this game, and you can?")
                                ,
                                 null, null);
    }

}
