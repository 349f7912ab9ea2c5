/*
 * Plays Level1 through GameMenu's panels and keys to check pausing, level end, the replay offer,
 * restarts, energy and the quest log. GameMenu.Instance is read afresh at each use, since a scene
 * load brings a new menu. Gold and XP totals, the dead count and the rewarded-video and sign-in
 * flags carry from one Play to the next within a test, and Engine.Reset with Scenes.Register
 * begins a new session.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameMenuTests : World
{
    static GameMenu Menu { get { return GameMenu.Instance; } }

    static void Click(GameObject panel, string path)
    {
        // The path is relative to the panel and goes in as the assert message, so a failed click
        // names the button.
        Assert.True(Engine.Click(panel.transform.Find(path).gameObject), path);
        Frames(1);
    }

    static void Play()
    {
        ReturningPlayer();
        Load("Level1");
        Frames(2);
    }

    static void Key(KeyCode key)
    {
        Engine.PressKey(key);
        Frames(1);
    }

    [Fact]
    public void PauseResumeAndLevelEndWithGoldAndXP()
    {
        int interstitials = 0;
        // Counts interstitial ads by their log line; the handler is removed after the second so
        // later logs are not counted.
        Action<string, LogType> count = (m, t) => { if (m.StartsWith("Interstitial shown")) interstitials++; };
        Debug.Logged += count;
        Play();
        // Escape opens the pause panel, shows one interstitial and stops time; a second Escape
        // resumes.
        Key(KeyCode.Escape);
        Assert.True(Menu.pausePanel.activeSelf);
        Assert.Equal(1, interstitials);
        Assert.Equal(0f, Time.timeScale);
        Key(KeyCode.Escape);
        Assert.True(Menu.gamePanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // A win with 100 gold, 50 XP and 2 stars, as the asserts below show; the end panel waits
        // endDelay plus a frame and brings the second interstitial.
        Menu.OnEnd(true, 100, 50, 2);
        Frames(1);
        Assert.False(Menu.endPanel.activeSelf);
        Engine.Run(Menu.endDelay);
        Frames(1);
        Assert.True(Menu.endPanel.activeSelf);
        Assert.Equal(2, interstitials);
        Debug.Logged -= count;
        Assert.Equal("You won!", Menu.finalLabel.text);
        Assert.Equal("100", Menu.endPanel.transform.Find("Gold/Value").GetComponent<Text>().text);
        Assert.Equal("50", Menu.endPanel.transform.Find("XP/Value").GetComponent<Text>().text);
        Assert.Equal(100, AchievementsManager.CurrentGold);
        Assert.Equal(50, AchievementsManager.CurrentXP);
        // Two stars fill the first two of the three star images.
        Assert.Equal(new[] { "StarFill", "StarFill", "StarEmpty" }, Array.ConvertAll(Menu.endPanel.GetComponentInChildren<Stars>().stars, s => s.sprite.name));
        Assert.True(LevelsManager.GetStatus(1));
        Assert.Equal(0, DeadController.GetCountDead());

        // The Menu button loads the Menu scene, active three frames later.
        Click(Menu.endPanel, "Menu");
        Frames(3);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ThePlayersDeathLosesAndOneReplayByRewardedVideoRevives()
    {
        Play();
        CharLife player = GameObject.FindWithTag("Player").GetComponent<CharLife>();
        // A death first offers a replay; the rewarded video spends it and Continue restores full
        // health.
        player.TakeDamage(1000);
        Assert.True(Menu.replayRequestPanel.activeSelf);
        Assert.True(Menu.RewardedVideoButton.activeSelf);
        Click(Menu.replayRequestPanel, "RewardedVideo");
        Frames(1);
        Assert.True(Menu.replayDonePanel.activeSelf);
        Assert.True(UserProfile.RewardedVideoShowed);
        Click(Menu.replayDonePanel, "Continue");
        Assert.True(Menu.gamePanel.activeSelf);
        Assert.Equal(player.MaxHealth, player.CurrentHealth);

        // The one replay is spent: the next death goes to the end screen.
        player.TakeDamage(1000);
        Assert.False(Menu.replayRequestPanel.activeSelf);
        Engine.Run(Menu.endDelay);
        Frames(1);
        Assert.True(Menu.endPanel.activeSelf);
        Assert.Equal("You lose!", Menu.finalLabel.text);
        // A loss hides the next-level button and the gold line; the dead count is 2, one for each
        // death.
        Assert.False(Menu.endPanel.transform.Find("NextLevel").gameObject.activeSelf);
        Assert.False(Menu.endPanel.transform.Find("Gold").gameObject.activeSelf);
        Assert.Equal(2, DeadController.GetCountDead());
    }

    [Fact]
    public void ASecondLevelEndDuringTheEndDelayOrTheReplayOfferCountsNothing()
    {
        Play();
        // F4 ends the level won and F5 lost; only the first end counts, so the second F4 and the
        // F5 within the end delay change neither the 1000 gold and XP nor the dead count.
        Key(KeyCode.F4);
        Key(KeyCode.F4);
        Key(KeyCode.F5);
        Engine.Run(Menu.endDelay);
        Frames(1);
        Assert.Equal("You won!", Menu.finalLabel.text);
        Assert.Equal(1000, AchievementsManager.CurrentGold);
        Assert.Equal(1000, AchievementsManager.CurrentXP);
        Assert.Equal(0, DeadController.GetCountDead());

        Play();
        // After a loss the replay offer stays up through the later F5 and F4 and past endDelay;
        // the dead count is 1 and gold stays at the 1000 from the earlier win.
        Key(KeyCode.F5);
        Key(KeyCode.F5);
        Key(KeyCode.F4);
        Assert.True(Menu.replayRequestPanel.activeSelf);
        Assert.Equal(1, DeadController.GetCountDead());
        Assert.Equal(1000, AchievementsManager.CurrentGold);
        Engine.Run(Menu.endDelay);
        Frames(1);
        Assert.True(Menu.replayRequestPanel.activeSelf);
    }

    [Fact]
    public void ReplayOfferRules()
    {
        // Facebook sign-in buys the replay and shares the game.
        Play();
        // A loss with no arguments brings up the replay offer.
        Menu.OnEnd(false);
        Click(Menu.replayRequestPanel, "Facebook");
        Assert.True(Menu.replayDonePanel.activeSelf);
        Assert.True(AppUsers.IsRegistered);

        // Escape on the offer declines it; a registered player who has seen a video gets no offer.
        Play();
        Menu.OnEnd(false);
        Key(KeyCode.Escape);
        Assert.True(Menu.endPanel.activeSelf);
        // The sign-in from the first Play still holds, so with a video also seen the third loss
        // makes no offer.
        UserProfile.RewardedVideoShowed = true;
        Play();
        Menu.OnEnd(false);
        Assert.False(Menu.replayRequestPanel.activeSelf);
    }

    [Fact]
    public void RestartFromPauseReloadsTheLevelRunning()
    {
        ReturningPlayer();
        Load("Level1");
        GameMenu first = Menu;
        Click(Menu.gamePanel, "Pause");
        Click(Menu.pausePanel, "Restart");
        // Three frames after Restart the reload has run: a new GameMenu, the game panel up and
        // time at 1 although the pause had stopped it.
        Frames(3);
        Assert.NotSame(first, Menu);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.True(Menu.gamePanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SoundPlaysFromAScriptThatStartsFirst()
    {
        ReturningPlayer();
        Engine.LoadSceneNow("Level1");
        // Before the first frame, as from the Start of a script that runs before the player's.
        SoundPlayer.Instance.Play(AudioClip.Create("click", 1, 1, 44100, false));
        Frames(1);
        Assert.Empty(Engine.Exceptions);
    }

    static void Launch(double minutesAgo)
    {
        // Stores the launch time minutesAgo before now as DateTime ticks in text, then loads the
        // level so Energy reads it.
        PlayerPrefs.SetString("lastTimeLaunch", (DateTime.Now.Ticks - TimeSpan.FromMinutes(minutesAgo).Ticks).ToString());
        Load("Level1");
    }

    [Fact]
    public void EnergyRefillsWithTimeSinceLastLaunch()
    {
        PlayerPrefs.SetInt("energy", 5);
        Launch(95);
        // From 5, 95 minutes add three units, shown against the cap of 30.
        Assert.Equal(8, Energy.Instance.count);
        Assert.Equal("8 / 30", Energy.Instance.label.text);
    }

    [Fact]
    public void EnergyBanksPartialPeriodsAndKeepsOneCounter()
    {
        PlayerPrefs.SetInt("energy", 5);
        Launch(20);
        Energy energy = Energy.Instance;
        // 20 minutes add no unit yet, but the time is kept: after a new session 15 more minutes
        // take the count from 5 to 6.
        Assert.Equal(5, energy.count);
        // A scene reload keeps the counter; its copy is removed.
        Load("Level1");
        // Reloading keeps the first Energy and removes the scene's copy, so one object and one
        // root named Energy remain.
        Assert.Same(energy, Energy.Instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Energy>());
        Assert.Single(Engine.Roots, g => g.name == "Energy");

        Engine.Reset();
        Scenes.Register();
        Launch(15);
        Assert.Equal(6, Energy.Instance.count);
        Engine.Reset();
        Scenes.Register();
        PlayerPrefs.SetInt("energy", 29);
        Launch(200);
        // 29 plus 200 minutes' worth stops at the cap of 30.
        Assert.Equal(30, Energy.Instance.count);
    }

    [Fact]
    public void QuestLogKeepsEntriesInItsFileAndShowsThem()
    {
        Load("Level1");
        QuestLogSystem.Instance.AddEntry("Meet Tony at the docks");
        QuestLogSystem.Instance.AddEntry("Steal the red car", new Color(1f, 0.02f, 0.5f));
        QuestLogSystem.Instance.AddEntry("");
        // Each entry is written after a newline; the colored one gets a hex tag, 1 to FF, 0.02 *
        // 255 ≈ 5 to 05, 0.5 * 255 = 127.5 to 7F, and the empty entry adds nothing.
        string log = "\nMeet Tony at the docks\n<color=#FF057F>Steal the red car</color>";
        Assert.Equal(log, File.ReadAllText(Path.Combine(DataDir, "LogFile.txt")));

        // Next session: the log is read back and shown in the window.
        Engine.Reset();
        Scenes.Register();
        Load("Level1");
        Click(Menu.gamePanel, "QuestLog");
        QuestLogWindow window = UnityEngine.Object.FindObjectOfType<QuestLogWindow>();
        // The window shows the file's text as written, and Close destroys it.
        Assert.Equal(log, window.transform.Find("Window/Log").GetComponent<Text>().text);
        Click(window.gameObject, "Window/Close");
        Assert.Null(UnityEngine.Object.FindObjectOfType<QuestLogWindow>());
    }
}
