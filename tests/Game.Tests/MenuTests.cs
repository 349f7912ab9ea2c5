/*
 * Exercises the menu scene and the systems behind it from the outside: panel navigation, level
 * unlocking and stars, sound and language settings, sign-up, achievements and XP, collection
 * cards, the leaderboard, the shop, dialogs and notifications, character choice, ads, localization
 * tables and XML saves. Each test drives the UI through inherited helpers. It clicks objects found
 * by hierarchy path, steps frames or seconds, and then checks both what is on screen and what was
 * saved to PlayerPrefs. The constructor clears MainMenu's static socialPanelShowed flag so every
 * test starts as a first launch. It also hooks Debug.Logged so tests can search the collected log
 * lines; Dispose unhooks that handler before the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : World, IDisposable
{
    /// <summary>
    /// Text of every Debug message received during the test, in arrival order; the log type is
    /// dropped. Tests search it for share, interstitial and ads lines, and nothing clears it within
    /// a test.
    /// </summary>
    readonly List<string> logs = new List<string>();

    /// <summary>
    /// xUnit builds a new instance for each test, so the reset and subscription here happen once
    /// per test.
    /// </summary>
    public MenuTests()
    {
        // A fresh run of the app: the Social screen has not been shown yet.
        typeof(MainMenu).GetField("socialPanelShowed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // Debug.Logged is static, so each instance must unsubscribe in Dispose; otherwise handlers
        // from finished tests would stay attached.
        Debug.Logged += OnLog;
    }

    void OnLog(string text, LogType type) { logs.Add(text); }

    /// <summary>
    /// Declared with new because the base class already has an accessible Dispose. MenuTests lists
    /// IDisposable itself, so this method is the one called through the interface, and it chains to
    /// the base version after unhooking the log handler.
    /// </summary>
    public new void Dispose() { Debug.Logged -= OnLog; base.Dispose(); }

    /// <summary>
    /// Fails with the path as the message when Engine.Click returns false, then steps one frame
    /// before the caller's next check.
    /// </summary>
    static void Click(string path) { Assert.True(Engine.Click(Go(path)), path); Frames(1); }

    /// <summary>
    /// Reads false both for a missing object and for an inactive one; activeInHierarchy is also
    /// false when any parent is inactive.
    /// </summary>
    static bool Active(string path) { GameObject go = Go(path); return go != null && go.activeInHierarchy; }

    /// <summary>
    /// Go can return null (see Active), in which case this throws NullReferenceException instead of
    /// failing an assertion.
    /// </summary>
    static string TextOf(string path) { return Go(path).GetComponent<Text>().text; }

    /// <summary>
    /// Needs the Social panel to be showing, as on the first launch set up by the constructor; if
    /// Skip cannot be clicked, Click fails the test.
    /// </summary>
    static void ToMenu()
    {
        Load("Menu");
        Click("Canvas/SocialPanel/Skip");
        Assert.True(Active("Canvas/MainPanel"));
    }

    [Fact]
    public void MainMenuMovesBetweenPanels()
    {
        // The constructor cleared socialPanelShowed, so the Social panel comes first.
        Load("Menu");
        Assert.True(Active("Canvas/SocialPanel"));
        Click("Canvas/SocialPanel/Skip");
        Assert.True(Active("Canvas/MainPanel"));
        Click("Canvas/MainPanel/Settings");
        Assert.True(Active("Canvas/SettingsPanel"));
        Assert.False(Active("Canvas/SettingsPanel/PrivacyAccepted"));
        Click("Canvas/SettingsPanel/Privacy");
        Click("Canvas/PrivacyPanel/Accept");
        Assert.True(Active("Canvas/SettingsPanel/PrivacyAccepted"));
        // Escape steps back one level each time: from Settings to Main, then from Main to the exit
        // prompt.
        Engine.PressKey(KeyCode.Escape); Frames(1);
        Assert.True(Active("Canvas/MainPanel"));
        Engine.PressKey(KeyCode.Escape); Frames(1);
        Assert.True(Active("Canvas/ExitPanel"));
        // No closes the exit prompt and leaves the main panel usable for Play.
        Click("Canvas/ExitPanel/No");
        Click("Canvas/MainPanel/Play");
        Assert.True(Active("Canvas/LevelsPanel"));
        Click("Canvas/LevelsPanel/Back");
        Assert.True(Active("Canvas/MainPanel"));
        // A reload in the same run skips the Social screen.
        Load("Menu");
        Assert.True(Active("Canvas/MainPanel"));
    }

    [Fact]
    public void LevelsUnlockAndKeepTheirStars()
    {
        ReturningPlayer();
        ToMenu();
        Click("Canvas/MainPanel/Play");
        Frames(1);
        // Level 2 starts locked: its number label is disabled, and clicking it must not start
        // loading.
        Assert.False(Go("Canvas/LevelsPanel/Grid/level2/Label").GetComponent<Text>().enabled);
        Click("Canvas/LevelsPanel/Grid/level2");
        Assert.False(Active("Canvas/LoadingPanel"));
        Click("Canvas/LevelsPanel/Grid/level1");
        Assert.True(Active("Canvas/LoadingPanel"));
        // Read right after the click; the Level1 scene is expected to be active three frames
        // later.
        Assert.Equal("Loading 90%", TextOf("Canvas/LoadingPanel/Text"));
        Frames(3);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);

        // A win whose last argument, 2, comes back as GetProgress(0) and as two filled stars out
        // of three on level1's button.
        GameMenu.Instance.OnEnd(true, 100, 50, 2);
        // Engine.Run takes seconds, as in PlayerTests' Wait; four are allowed for the end flow
        // before progress is read.
        Engine.Run(4);
        Assert.Equal(2, LevelsManager.GetProgress(0));
        // A worse result later keeps the best one.
        Load("Level1");
        // A later win with a result of 1 leaves the stored 2, so the best result is kept.
        GameMenu.Instance.OnEnd(true, 0, 0, 1);
        Engine.Run(4);
        Assert.Equal(2, LevelsManager.GetProgress(0));

        Load("Menu");
        Click("Canvas/MainPanel/Play");
        Frames(1);
        // Finishing level index 0 unlocks the second button, which now shows and enables its
        // number.
        Assert.Equal("2", TextOf("Canvas/LevelsPanel/Grid/level2/Label"));
        Assert.True(Go("Canvas/LevelsPanel/Grid/level2/Label").GetComponent<Text>().enabled);
        var stars = Go("Canvas/LevelsPanel/Grid/level1").GetComponent<LevelButton>().stars;
        // Sprite names in star order: progress 2 gives StarFill, StarFill, StarEmpty.
        Assert.Equal(new[] { "StarFill", "StarFill", "StarEmpty" }, stars.Select(s => s.sprite.name));
    }

    [Fact]
    public void SoundSettingsAreSavedAndRestored()
    {
        ToMenu();
        Click("Canvas/MainPanel/Settings");
        var sound = Go("Canvas/SettingsPanel").GetComponent<SoundSettings>();
        // The Sound toggle mutes effects: its Off marker shows and MSound.volume reads 0.
        Click("Canvas/SettingsPanel/Sound");
        Assert.True(Active("Canvas/SettingsPanel/Sound/Off"));
        Assert.Equal(0f, MSound.volume);
        float musicEvent = -1, soundEvent = -1;
        // Each listener keeps the last value its event carried, and -1 means it never fired.
        // Setting only the music slider must leave soundEvent at -1, so the two events are
        // separate.
        sound.onChangeMusicVolume.AddListener(v => musicEvent = v);
        sound.onChangeSoundVolume.AddListener(v => soundEvent = v);
        sound.musicVolume.value = 0.3f;
        Assert.Equal(0.3f, musicEvent, 3);
        Assert.Equal(-1f, soundEvent);
        sound.soundVolume.value = 0.5f;
        Assert.Equal(0.5f, soundEvent, 3);

        // The reload rebuilds the panel, so the component is fetched again. The values read after
        // it are the saved ones: 0.3 on the music slider, and the sound slider's 0.5 in
        // MSound.volume even though the toggle had muted it before.
        Load("Menu");
        Click("Canvas/MainPanel/Settings");
        sound = Go("Canvas/SettingsPanel").GetComponent<SoundSettings>();
        Assert.Equal(0.3f, sound.musicVolume.value, 3);
        Assert.Equal(0.5f, MSound.volume, 3);
        // The Music toggle mutes music, seen as 0 in AppInfo's MusicVolume.
        Click("Canvas/SettingsPanel/Music");
        Assert.True(Active("Canvas/SettingsPanel/Music/Off"));
        Assert.Equal(0f, AppInfo.Instance.MusicVolume);
    }

    [Fact]
    public void LanguageDrivesTextsAndFonts()
    {
        // Languages keeps a static _wasInit flag. Clearing it by reflection makes the next menu
        // load run language setup again, now with Russian as the default language.
        FieldInfo wasInit = typeof(Languages).GetField("_wasInit", BindingFlags.NonPublic | BindingFlags.Static);
        wasInit.SetValue(null, false);
        AppInfo.Instance.DefaultLanguage = AppInfo.LANGUAGE.Russian;
        try
        {
            ToMenu();
            Assert.Equal("Russian", XLocalization.language);
            Assert.Equal("Игрок", TextOf("Canvas/MainPanel/Characters/Name"));
            Assert.Equal("Играть", TextOf("Canvas/MainPanel/Play/Text"));
            // Both a label's text and its font follow the language.
            Assert.Equal("RussianFont", Go("Canvas/MainPanel/Play/Text").GetComponent<Text>().font.name);
            // Texts of prefabs loaded by component type too: the level buttons.
            Click("Canvas/MainPanel/Play");
            Assert.Equal("RussianFont", Go("Canvas/LevelsPanel/Grid/level1/Label").GetComponent<Text>().font.name);
            // A key missing from the table comes back unchanged from Get.
            Assert.Equal("no_such_key", XLocalization.Get("no_such_key"));
        }
        finally
        {
            // Restores the default language and reruns Languages.Init with the flag cleared, so
            // later tests in the same process read the normal texts; the check after the finally
            // block confirms this.
            AppInfo.Instance.DefaultLanguage = AppInfo.LANGUAGE.None;
            wasInit.SetValue(null, false);
            Languages.Init();
        }
        Assert.Equal("Loading...", XLocalization.Get("Loading"));
    }

    [Fact]
    public void SignUpByEmailAndFacebook()
    {
        Load("Menu");
        Click("Canvas/SocialPanel/Email");
        // A malformed address is rejected: the input field's text is replaced by an error message
        // and the player stays unregistered.
        Engine.TypeText(Go("Canvas/EmailPanel/Input"), "not-an-address");
        Click("Canvas/EmailPanel/Confirm");
        Assert.Equal("Invalid e-mail...", Go("Canvas/EmailPanel/Input").GetComponent<InputField>().text);
        Assert.False(AppUsers.IsRegistered);
        Click("Canvas/EmailPanel/Back");
        // The Facebook button registers at once, opens the main panel and logs a share line
        // carrying the app link and message.
        Click("Canvas/SocialPanel/Facebook");
        Assert.True(Active("Canvas/MainPanel"));
        Assert.True(AppUsers.IsRegistered);
        Assert.Contains(logs, l => l.StartsWith("FB share: https://example.com/app") && l.Contains("I play this cool game."));

        // The second flow needs a first launch again, so PlayerPrefs is wiped, which drops the
        // registration, and the static Social flag is cleared.
        PlayerPrefs.DeleteAll();
        typeof(MainMenu).GetField("socialPanelShowed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Load("Menu");
        Click("Canvas/SocialPanel/Email");
        Engine.TypeText(Go("Canvas/EmailPanel/Input"), "player@example.com");
        Click("Canvas/EmailPanel/Confirm");
        Assert.True(Active("Canvas/MainPanel"));
        // The confirmed address is stored under the UserLogin key.
        Assert.Equal("player@example.com", PlayerPrefs.GetString("UserLogin"));
        // Registered players go straight to the menu.
        typeof(MainMenu).GetField("socialPanelShowed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Load("Menu");
        Assert.True(Active("Canvas/MainPanel"));
    }

    [Fact]
    public void AchievementsXPAndProfile()
    {
        ToMenu();
        // The debug panel (OnGUI): a button per achievement adds progress.
        Assert.True(Engine.PressGui("first_win"));
        Frames(1);
        // Engine.Gui reads what AchievementUI's OnGUI drew; 1/1 means first_win is complete.
        Assert.Contains("[first_win : 1/1]", Engine.Gui(Go("AchievementUI")));
        // Unlocking spawns a notification whose text joins the heading and the achievement's title
        // with a newline.
        Assert.Contains(Engine.Roots, g => g.name == "UINotification(Clone)" && g.GetComponent<UINotification>().message.text == "Achievement obtained\nFirst win");
        // Unlocking first_win paid 100 XP.
        Assert.Equal(100, AchievementsManager.CurrentXP);
        var levels = new List<int>();
        // Collects every level number raised during AddXP. Adding 1400 to the 100 already earned
        // (1500 in all) raises two events, and the handler is removed at once so later level-ups
        // do not touch this list.
        AchievementsManager.OnLevelUp += levels.Add;
        AchievementsManager.AddXP(1400);
        AchievementsManager.OnLevelUp -= levels.Add;
        Assert.Equal(new[] { 1, 2 }, levels);

        Click("Canvas/MainPanel/Achievements");
        Assert.True(Active("AchievementUI/Profile"));
        Assert.Equal("3", TextOf("AchievementUI/Profile/Level"));
        // Finds the first_win row among the profile list's children by the id on its
        // AchievementPanel; First throws if no row matches.
        GameObject row = Go("AchievementUI/Profile/List").transform.Cast<Transform>().First(t => t.GetComponent<AchievementPanel>().achievement.id == "first_win").gameObject;
        Assert.Equal("+50", row.transform.Find("Reward/Text").GetComponent<Text>().text);
        // Claiming the reward adds the shown +50 to gold, both stored and displayed.
        Assert.True(Engine.Click(row.transform.Find("Reward").gameObject));
        Frames(1);
        Assert.Equal(50, AchievementsManager.CurrentGold);
        Assert.Equal("50", TextOf("AchievementUI/Profile/Gold"));
        // The Gold debug button adds 10000, so the saved PlayerGold becomes 10050.
        Assert.True(Engine.PressGui("Gold"));
        Frames(1);
        Assert.Equal(10050, PlayerPrefs.GetInt("PlayerGold"));

        // The typed name must survive closing the profile and a menu reload, and closing must
        // leave timeScale at 1.
        Engine.TypeText(Go("AchievementUI/Profile/Name"), "Ace");
        Click("AchievementUI/Profile/Close");
        Assert.False(Active("AchievementUI/Profile"));
        Assert.Equal(1f, Time.timeScale);
        Load("Menu");
        Click("Canvas/MainPanel/Achievements");
        Assert.Equal("Ace", Go("AchievementUI/Profile/Name").GetComponent<InputField>().text);
    }

    [Fact]
    public void FunctionAchievementStepsUpWhenClaimed()
    {
        ToMenu();
        Achievement driver = AchievementsManager.GetAchievementByID("driver");
        // driver starts needing 5 progress, and 5 unlocks it with a 20 gold reward.
        Assert.Equal(5, driver.MaxProgress);
        AchievementsManager.AddProgress("driver", 5);
        Assert.True(driver.Unlocked);
        Assert.Equal(20, driver.RewardedGold);
        Click("Canvas/MainPanel/Achievements");
        GameObject row = Go("AchievementUI/Profile/List").transform.Cast<Transform>().First(t => t.GetComponent<AchievementPanel>().achievement.id == "driver").gameObject;
        // Claiming this reward pays the 20 gold and steps the achievement up: its MaxProgress goes
        // from 5 to 10 and it is locked again.
        Engine.Click(row.transform.Find("Reward").gameObject);
        Frames(1);
        Assert.Equal(20, AchievementsManager.CurrentGold);
        Assert.Equal(10, driver.MaxProgress);
        Assert.False(driver.Unlocked);
    }

    [Fact]
    public void CollectionCardsFillAndOpenInOrder()
    {
        ToMenu();
        // Fragments fill the cards in order. Adding 3 and then 5 leaves card2 at Success, and
        // card1 ahead of it is also openable, as the clicks below show.
        Collection.AddFragmentNextCardStatic(3);
        Collection.AddFragmentNextCardStatic(5);
        Assert.Equal(CollectionItemState.Success, Collection.GetItemByIDStatic("card2").CurrentItemState);
        Click("Canvas/MainPanel/Collection");
        Transform items = Go("CollectionUI(Clone)/Main/Items").transform;
        // One tile per card, in the same order as the cards.
        Assert.Equal(3, items.childCount);
        // Opening card2 before card1 is refused with an alert.
        Engine.Click(items.GetChild(1).gameObject); Frames(1);
        Assert.Equal("Open the previous cards first", AlertText());
        Click("AlertWindow(Clone)/Panel/OK");
        // Once card1 is open, card2 opens too.
        Engine.Click(items.GetChild(0).gameObject); Frames(1);
        Engine.Click(items.GetChild(1).gameObject); Frames(1);
        Assert.Equal(CollectionItemState.Open, Collection.GetItemByIDStatic("card2").CurrentItemState);
        // card3 has no fragments, so clicking it only alerts.
        Engine.Click(items.GetChild(2).gameObject); Frames(1);
        Assert.Equal("Find all the fragments of this card", AlertText());
        Click("AlertWindow(Clone)/Panel/OK");
        // OK destroys the alert window.
        Assert.Null(Go("AlertWindow(Clone)"));

        // Buying card2, which is already open, and then card3 takes card3 straight to Success.
        Collection.BuyItemStatic("card2");
        Collection.BuyItemStatic("card3");
        Assert.Equal(CollectionItemState.Success, Collection.GetItemByIDStatic("card3").CurrentItemState);
    }

    [Fact]
    public void CollectionWindowEndsItsPauseAndAFinishedCollectionTakesNoFragment()
    {
        ToMenu();
        Click("Canvas/MainPanel/Collection");
        // A closed card's tile set up again still shows its count.
        CollectionItemButton tile = Go("CollectionUI(Clone)/Main/Items").transform.GetChild(2).GetComponent<CollectionItemButton>();
        tile.Setup(Collection.GetItemByIDStatic("card3"));
        // The text 0/10 means card3 needs 10 fragments and has none.
        Assert.Equal("0/10", tile.slider.GetComponentInChildren<Text>(true).text);

        // Opened during play, where no menu lifts the pause.
        ReturningPlayer();
        Load("Level1");
        // ShowStatic pauses the game (timeScale 0), and Close alone must clear AppInfo's Pause and
        // set timeScale back to 1.
        CollectionUI.ShowStatic();
        Assert.Equal(0f, Time.timeScale);
        Click("CollectionUI(Clone)/Main/Close");
        Assert.False(AppInfo.Instance.Pause);
        Assert.Equal(1f, Time.timeScale);

        // With every card bought, the two new fragments go nowhere: card1 keeps its full count of
        // 3.
        foreach (string id in new[] { "card1", "card2", "card3" })
            Collection.GetItemByIDStatic(id).BuyItem();
        Collection.AddFragmentNextCardStatic(2);
        Assert.Equal(3, Collection.GetItemByIDStatic("card1").CurrentCount);
    }

    /// <summary>
    /// Message of the alert window that is currently open; throws if there is none.
    /// </summary>
    static string AlertText() { return Go("AlertWindow(Clone)").GetComponent<AlertWindow>().messageText.text; }

    [Fact]
    public void LeaderboardIsSavedAndShowsRowsAroundThePlayer()
    {
        // Clearing Users' static instance makes the next Instance access build the list again from
        // the saved top or a new one.
        typeof(Multiplayer.Users).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ToMenu();
        Click("Canvas/MainPanel/Leaderboard");
        Transform table = Go("MultiplayerPanel(Clone)/Panel/Leaderboard/Table").transform;
        // With a freshly made top, the table holds 9 rows: the player's nick is in row 6 and the
        // real player's current position in row 7.
        Assert.Equal(9, table.childCount);
        Assert.Contains(".New Player</color>", table.GetChild(6).Find("Nick").GetComponent<Text>().text);
        var users = Multiplayer.Users.Instance;
        Assert.Contains("." + users.currentUsers[users.GetCurrentPositionRealPlayer()].name + "<", table.GetChild(7).Find("Nick").GetComponent<Text>().text);
        // The first row's nick begins with a color tag followed by place 1.
        Assert.StartsWith("<color=\"#FFD600\">1.", table.GetChild(0).Find("Nick").GetComponent<Text>().text);
        // The generated top of 100 distinct names is saved. After resetting the instance again,
        // the same names come back in the same order from that save.
        Assert.True(PlayerPrefs.HasKey("Multiplayer_Top_DAY"));
        var names = Multiplayer.Users.Instance.currentUsers.Select(u => u.name).ToList();
        Assert.Equal(100, names.Distinct().Count());

        typeof(Multiplayer.Users).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Assert.Equal(names, Multiplayer.Users.Instance.currentUsers.Select(u => u.name));
        Click("MultiplayerPanel(Clone)/Panel/Close");
        // Close destroys the panel.
        Assert.Null(Go("MultiplayerPanel(Clone)"));
    }

    // A saved top of 100 rivals scoring first, first + 10 ... and the player's XP, unchanged since it was saved.
    static void SavedTop(int first, int playerXP)
    {
        // Rival i scores first + 10·i, so Rival0 scores first and Rival99 scores first + 990. The
        // day score and the total XP are both set to playerXP, so the XP has not changed since the
        // save.
        var top = new List<Dictionary<string, object>>();
        for (int i = 0; i < 100; i++) top.Add(new Multiplayer.User("Rival" + i, first + 10 * i, 1).ToDictionary());
        PlayerPrefs.SetString("Multiplayer_Top_DAY", MiniJSON.Json.Serialize(top));
        PlayerPrefs.SetInt("Multiplayer_USER_DAY", playerXP);
        PlayerPrefs.SetInt("PlayerXP", playerXP);
        // Reset so that the next time the leaderboard opens it reads this save.
        typeof(Multiplayer.Users).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>
    /// Opens the leaderboard, reads every row's nick, closes it and requires that the engine
    /// recorded no exceptions.
    /// </summary>
    static string[] LeaderboardNicks()
    {
        Click("Canvas/MainPanel/Leaderboard");
        Transform table = Go("MultiplayerPanel(Clone)/Panel/Leaderboard/Table").transform;
        string[] nicks = table.Cast<Transform>().Select(t => t.Find("Nick").GetComponent<Text>().text).ToArray();
        Click("MultiplayerPanel(Clone)/Panel/Close");
        Assert.Empty(Engine.Exceptions);
        // Drops everything up to the first '>' and any closing tag, so a colored '1.Name' row
        // becomes '1.Name'. A nick with no '>' is kept whole, since IndexOf gives -1 and
        // Substring(0) keeps the whole string.
        return Array.ConvertAll(nicks, n => n.Substring(n.IndexOf('>') + 1).Replace("</color>", ""));
    }

    [Fact]
    public void LeaderboardShowsThePlayerInFirstSecondOrNextToLastPlace()
    {
        ToMenu();
        // 2000 beats Rival99's 990, so the player is first in the lower block, listed before the
        // rivals.
        SavedTop(0, 2000);
        Assert.Equal(new[] { "1.Rival99", "2.Rival98", "3.Rival97", "...", "1.New Player", "2.Rival99", "3.Rival98" }, LeaderboardNicks());
        // 985 falls between Rival99 (990) and Rival98 (980): second place.
        SavedTop(0, 985);
        Assert.Equal(new[] { "1.Rival99", "2.Rival98", "3.Rival97", "...", "1.Rival99", "2.New Player", "3.Rival98", "4.Rival97" }, LeaderboardNicks());
        // With first = 10 the rivals score 10 to 1000. A score of 15 beats only Rival0 (10),
        // giving place 100 of 101, next to last.
        SavedTop(10, 15);
        Assert.Equal(new[] { "1.Rival99", "2.Rival98", "3.Rival97", "...", "98.Rival2", "99.Rival1", "100.New Player", "101.Rival0" }, LeaderboardNicks());
    }

    [Fact]
    public void RivalNamesAreDrawnFromAShortListOrNone()
    {
        // Asking for 0 names gives an empty list.
        Assert.Empty(Draw(0));
        // More than the names file holds: each of its names once.
        Assert.Equal(132, Draw(1000).Distinct().Count());
    }

    /// <summary>
    /// Runs GetPlayers on a background thread and fails if it has not ended within 5 seconds, so a
    /// draw that never returns fails the test instead of hanging the run. IsBackground keeps such a
    /// thread from holding the process open.
    /// </summary>
    static List<string> Draw(int count)
    {
        List<string> names = null;
        var users = Multiplayer.Users.Instance;
        var draw = new System.Threading.Thread(() => names = users.GetPlayers(count)) { IsBackground = true };
        draw.Start();
        Assert.True(draw.Join(5000), "the draw of " + count + " names did not end");
        return names;
    }

    [Fact]
    public void ShopRefusesUnpaidPurchaseAndShareWindowPosts()
    {
        ToMenu();
        Click("Canvas/MainPanel/Shop");
        Assert.Equal("Gold card", TextOf("ShopUI(Clone)/Panel/Item"));
        // With Billing.Paid false the purchase fails with an alert and card3 stays Close.
        Click("ShopUI(Clone)/Panel/Buy");
        Assert.Equal("The purchase was not completed", AlertText());
        Assert.Equal(CollectionItemState.Close, Collection.GetItemByIDStatic("card3").CurrentItemState);
        Click("AlertWindow(Clone)/Panel/OK");
        // Paid is static, so finally resets it even if the click fails, keeping paid purchases out
        // of later tests.
        Billing.Paid = true;
        try { Click("ShopUI(Clone)/Panel/Buy"); }
        finally { Billing.Paid = false; }
        Assert.Equal(CollectionItemState.Success, Collection.GetItemByIDStatic("card3").CurrentItemState);
        // card3 was the only item offered, so the shop then shows Nothing to buy.
        Assert.Equal("Nothing to buy", TextOf("ShopUI(Clone)/Panel/Item"));
        Click("ShopUI(Clone)/Panel/Close");
        Assert.Null(Go("ShopUI(Clone)"));

        Click("Canvas/MainPanel/Achievements");
        Click("AchievementUI/Profile/Share");
        // The share text carries the current XP, 0 here since nothing was earned.
        Assert.Equal("I got 0 experience points in this game", TextOf("SharingUI(Clone)/Panel/Message"));
        Click("SharingUI(Clone)/Panel/Share");
        // Sharing logs a share line ending with that text and closes the window.
        Assert.Contains(logs, l => l.StartsWith("FB share:") && l.EndsWith("I got 0 experience points in this game"));
        Assert.Null(Go("SharingUI(Clone)"));
    }

    [Fact]
    public void DialogsNotificationsAndCanvasOrder()
    {
        ToMenu();
        bool accepted = false, discarded = false;
        // The dialog pauses the game once a frame has run. Yes calls only the accept callback and
        // destroys the window, and the time scale is back to 1 one frame later.
        DialogWindow.Show("Sure?", () => accepted = true, () => discarded = true);
        Frames(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Sure?", TextOf("DialogWindow(Clone)/Panel/Question"));
        Click("DialogWindow(Clone)/Panel/Yes");
        Assert.True(accepted);
        Assert.False(discarded);
        Assert.Null(Go("DialogWindow(Clone)"));
        Frames(1);
        Assert.Equal(1f, Time.timeScale);

        // OpenURL is checked through what it writes to Console.Out. The writer is swapped for a
        // StringWriter, and finally restores it so a failure cannot leave later output captured.
        var output = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(output);
        try
        {
            Click("Canvas/MainPanel/Rate");
            Assert.Equal("Did you like our app?", TextOf("DialogWindow(Clone)/Panel/Question"));
            // While the rate dialog is open its canvas is the top window; after the follow-up
            // clicks the main Canvas is top again.
            Assert.True(UIManager.isTopWindow(Go("DialogWindow(Clone)").GetComponent<Canvas>()));
            Click("DialogWindow(Clone)/Panel/Yes");
            Click("Canvas/MainPanel/FollowUs");
        }
        finally { Console.SetOut(old); }
        Assert.Contains("OpenURL: https://example.com/app", output.ToString());
        Assert.Contains("OpenURL: https://example.com/community", output.ToString());
        Frames(1);
        Assert.True(UIManager.isTopWindow(Go("Canvas").GetComponent<Canvas>()));

        // The notification shows the translated text of the GoldEarned key, and its 1 second
        // duration removes it within 1.1 seconds of run time.
        UINotification.ShowNotification(null, "GoldEarned", 1f, false, null, UINotificationParameters.TopSmall);
        Frames(1);
        Assert.Equal("Gold earned", Go("UINotification(Clone)").GetComponent<UINotification>().message.text);
        Engine.Run(1.1f);
        Assert.Null(Go("UINotification(Clone)"));
        bool clicked = false;
        // With duration 0, clicking its panel runs the callback and removes the notification.
        UINotification.ShowNotification(null, "hello", 0, false, () => clicked = true, UINotificationParameters.TopSmall);
        Click("UINotification(Clone)/Panel");
        Assert.True(clicked);
        Assert.Null(Go("UINotification(Clone)"));
        // The other arguments left at their defaults: the small top layout.
        UINotification.ShowNotification(null, "GoldEarned", 1f);
        Frames(1);
        // The small top layout puts the panel's pivot at the top centre.
        Assert.Equal(new Vector2(0.5f, 1f), Go("UINotification(Clone)/Panel").GetComponent<RectTransform>().pivot);
        Engine.Run(1.1f);
        Assert.Null(Go("UINotification(Clone)"));
    }

    [Fact]
    public void CharacterSelectionIsSavedAndFollowed()
    {
        ToMenu();
        Assert.Equal("Player", TextOf("Canvas/MainPanel/Characters/Name"));
        // Character1 saves its index 1 under selectedCharacterID and swaps the name and the
        // picture's sprite.
        Click("Canvas/MainPanel/Characters/Character1");
        Assert.Equal(1, PlayerPrefs.GetInt("selectedCharacterID"));
        Assert.Equal("Lisa", TextOf("Canvas/MainPanel/Characters/Name"));
        Assert.Equal("user_1", Go("Canvas/MainPanel/Characters/Picture").GetComponent<Image>().overrideSprite.name);
        Click("Canvas/MainPanel/Characters/Character0");
        Assert.Equal("Tony", TextOf("Canvas/MainPanel/Characters/Name"));
        // After the reload the saved choice, Character0, is shown again; this is read one frame
        // after the load.
        Load("Menu");
        Frames(1);
        Assert.Equal("Tony", TextOf("Canvas/MainPanel/Characters/Name"));
        Assert.Equal("user_0", Go("Canvas/MainPanel/Characters/Picture").GetComponent<Image>().overrideSprite.name);
    }

    [Fact]
    public void AdsShowAndRewardAndDisablePeriodsAreSaved()
    {
        ToMenu();
        AdsManager ads = AdsManager.Instance;
        Click("Canvas/MainPanel/Play");
        // Play shows an interstitial, which is seen through the log.
        Assert.Contains(logs, l => l.StartsWith("Interstitial shown"));
        bool rewarded = false;
        // The reward callback has run one frame after the video is requested.
        ads.ShowRewardedVideo(() => rewarded = true);
        Frames(1);
        Assert.True(rewarded);
        // Disabling interstitials for a day clears showAds and saves the end time as a date
        // string. It is parsed back and must be about 24 hours ahead; the range allows 0.1 hour
        // either way for test time.
        ads.DisableAds(AdsManager.AdType.Interstitial, AdsManager.PeriodType.Day);
        Assert.False(ads.showAds);
        DateTime until = DateTime.Parse(PlayerPrefs.GetString("AdsManager_DisableAd_Time_Inter"));
        Assert.InRange((until - DateTime.Now).TotalHours, 23.9, 24.1);
    }

    [Fact]
    public void InterstitialsStayOffUntilTheSavedEndTimeAcrossLaunches()
    {
        ToMenu();
        AdsManager.Instance.DisableAds(AdsManager.AdType.Interstitial, AdsManager.PeriodType.Day);
        Click("Canvas/MainPanel/Play");
        // The next launches: before the end time, then after it.
        Engine.Reset();
        Load("Menu");
        Click("Canvas/MainPanel/Play");
        Assert.DoesNotContain(logs, l => l.StartsWith("Interstitial shown"));
        // The end time is moved to a minute ago and saved, so after the next reset interstitials
        // show again.
        PlayerPrefs.SetString("AdsManager_DisableAd_Time_Inter", DateTime.Now.AddMinutes(-1).ToString());
        PlayerPrefs.Save();
        Engine.Reset();
        Load("Menu");
        Click("Canvas/MainPanel/Play");
        Assert.Contains(logs, l => l.StartsWith("Interstitial shown"));
    }

    [Fact]
    public void UnityAdsStartWithTheConfiguredId()
    {
        // Created before ToMenu so the Android id is set when initialization logs it.
        AdsManager ads = new GameObject("AdsManager").AddComponent<AdsManager>();
        ads.UnityAdsIdANDROID = "1234567";
        ToMenu();
        Assert.Contains("Unity Ads initialized: 1234567", logs);
    }

    [Fact]
    public void AnUnlockBeforeTheAchievementsUIStartsStillPaysItsXP()
    {
        // No unlock listener yet: the achievements UI has not started.
        typeof(AchievementsManager).GetField("OnUnlock", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // Reloads the achievement data with no unlock handler attached; unlocking first_win must
        // still pay its 100 XP.
        AchievementsManager.LoadAchievements();
        AchievementsManager.AddProgress("first_win", 1);
        Assert.True(AchievementsManager.GetAchievementByID("first_win").Unlocked);
        Assert.Equal(100, AchievementsManager.CurrentXP);
    }

    [Fact]
    public void LevelsFollowTheScenesInTheBuildAndLoadByName()
    {
        ToMenu();
        // Separate level scenes: the build holds the menu and Level1 only.
        GameObject levels = new GameObject("Levels");
        // The object stays inactive while its fields are set, so LevelsInfo's startup code, which
        // Unity runs on activation, sees them all once SetActive(true) below is called.
        levels.SetActive(false);
        LevelsInfo info = levels.AddComponent<LevelsInfo>();
        info.levelsCount = 3;
        info.container = new GameObject("Grid");
        GameObject button = new GameObject("Level");
        button.SetActive(false);
        button.AddComponent<Button>();
        // The button prefab is a Level component on an inactive object that also has a Button.
        info.buttonPrefab = button.AddComponent<Level>();
        levels.SetActive(true);
        Frames(1);
        // levelsCount is 3, but only one level scene is in the build, so LevelsCount is 1 and only
        // one button is made.
        Assert.Equal(1, LevelsInfo.LevelsCount);
        Assert.Equal(1, info.container.transform.childCount);

        // Loading by name sets CurrentLevel to that scene's index among the levels, 0 for Level1,
        // and loading it again keeps it.
        LevelsManager.LoadLevel("Level1");
        Frames(3);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(0, LevelsManager.CurrentLevel);
        // Its restart by name keeps the level.
        LevelsManager.LoadLevel("Level1");
        Frames(3);
        Assert.Equal(0, LevelsManager.CurrentLevel);
    }

    [Fact]
    public void CopiesOfIgnoredObjectsKeepTheirFontAndMissingTranslationsFallBackToTheKey()
    {
        ToMenu();
        FontsManager fonts = Go("Canvas").GetComponent<FontsManager>();
        // Objects named Badge are skipped by ChangeFont. The Instantiate copy, which Unity names
        // Badge(Clone), keeps its font too.
        fonts.ignoredGameObjectsWithNames.Add("Badge");
        Text badge = new GameObject("Badge").AddComponent<Text>();
        badge.font = new Font("BadgeFont");
        Text copy = UnityEngine.Object.Instantiate(badge);
        fonts.ChangeFont();
        Assert.Equal("BadgeFont", badge.font.name);
        Assert.Equal("BadgeFont", copy.font.name);

        // A table whose second row has no Russian text.
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "loc_short.txt");
        // Format: a header row key|English|Russian, then one key per row with its texts. The short
        // row has no Russian column.
        File.WriteAllText(file, "key|English|Russian\nfull|Full|Полный\nshort|Short\n");
        try
        {
            XLocalization.filePath = "Localization/loc_short";
            // langIndex 1 selects the Russian column; where a row lacks it, Get returns the key.
            XLocalization.langIndex = 1;
            XLocalization.localizationLoaded = false;
            XLocalization.Load();
            Assert.True(XLocalization.localizationLoaded);
            Assert.Equal("Полный", XLocalization.Get("full"));
            Assert.Equal("short", XLocalization.Get("short"));
        }
        finally
        {
            // Deletes the temporary table and reloads the normal one at index 0, so later tests
            // read the usual texts.
            File.Delete(file);
            XLocalization.filePath = "Localization/loc";
            XLocalization.langIndex = 0;
            XLocalization.localizationLoaded = false;
            XLocalization.Load();
        }
    }

    [Fact]
    public void XmlParseSavesAndFallsBack()
    {
        // The levels file gives levelAMod 100. After saving 7, a new loader reads 7, so Save
        // writes where Load reads.
        var levels = new XmlParse("xml/levels").Load<PlayerLevelsInfo>();
        Assert.Equal(100, levels.levelAMod);
        levels.levelAMod = 7;
        new XmlParse("xml/levels").Save(levels);
        Assert.Equal(7, new XmlParse("xml/levels").Load<PlayerLevelsInfo>().levelAMod);
        // A missing file loads as an empty list, not null and not an exception.
        Assert.Empty(new XmlParse("xml/none").Load<List<Achievement>>());
    }
}
