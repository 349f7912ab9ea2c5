// Scene part: Level1's game menu canvas, energy and quest log.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Level1GameMenu()
    {
        // The game menu canvas: its panels are wired before GameMenu's Start shows the Normal state.
        GameObject canvas = MenuNode("GameMenu", null, true);
        canvas.AddComponent<Canvas>();
        GameMenu menu = canvas.AddComponent<GameMenu>();

        GameObject game = MenuNode("GamePanel", canvas, true);
        MenuButton("Pause", game, menu.OnPause);
        // MenuButton adds no listener for a null action, so the listener is added here once
        // QuestLogButton exists.
        GameObject log = MenuButton("QuestLog", game, null);
        QuestLogButton logButton = log.AddComponent<QuestLogButton>();
        log.GetComponent<Button>().onClick.AddListener(logButton.ShowLogPanel);

        GameObject user = MenuNode("UserPanel", canvas, true);
        MenuButton("Achievements", user, menu.AchievementsButton);

        GameObject pause = MenuNode("PausePanel", canvas, false);
        MenuText("Title", pause, "Pause");
        MenuButton("Resume", pause, menu.OnBack);
        MenuButton("Restart", pause, menu.OnRestart);
        MenuButton("Menu", pause, menu.OnMenu);

        GameObject end = MenuNode("EndPanel", canvas, false);
        Text final = MenuText("FinalLabel", end, "");
        // The "/" makes MenuNode create a Gold node with a Value child, and likewise for XP.
        Text gold = MenuText("Gold/Value", end, "");
        Text xp = MenuText("XP/Value", end, "");
        GameObject stars = MenuNode("Stars", end, true);
        Stars starsView = stars.AddComponent<Stars>();
        // Exactly three star images are made; the two sprites are blank and differ only by name.
        starsView.stars = new Image[3];
        for (int i = 0; i < 3; i++)
            starsView.stars[i] = MenuNode("Star" + (i + 1), stars, true).AddComponent<Image>();
        starsView.empty = MenuSprite("StarEmpty");
        starsView.fill = MenuSprite("StarFill");
        GameObject next = MenuButton("NextLevel", end, menu.OnNextLevel);
        MenuButton("Restart", end, menu.OnRestart);
        MenuButton("Menu", end, menu.OnMenu);
        MenuButton("Share", end, menu.ShareButton_OnClick);
        FinalInfo info = end.AddComponent<FinalInfo>();
        info.finalLabel = final;
        info.goldLabel = gold;
        info.xpLabel = xp;
        info.nextLevelButton = next;

        GameObject loading = MenuNode("LoadingPanel", canvas, false);
        MenuText("Text", loading, "Loading...");

        GameObject request = MenuNode("ReplayRequestPanel", canvas, false);
        MenuText("Title", request, "Continue?");
        GameObject fb = MenuButton("Facebook", request, menu.FBButton_OnClick);
        GameObject rv = MenuButton("RewardedVideo", request, menu.RVButton_OnClick);
        MenuButton("NoThanks", request, menu.OnBack);

        GameObject done = MenuNode("ReplayDonePanel", canvas, false);
        MenuText("Title", done, "Continue!");
        MenuButton("Continue", done, menu.OnBack);

        menu.gamePanel = game;
        menu.pausePanel = pause;
        menu.endPanel = end;
        menu.userPanel = user;
        menu.loadingPanel = loading;
        menu.replayRequestPanel = request;
        menu.replayDonePanel = done;
        menu.FacebookLoginButton = fb;
        menu.RewardedVideoButton = rv;
        menu.finalLabel = final;
        // Each replay request grants one replay.
        menu.addReplaysAmount = 1;
        // The menu's debug keys F1-F5 end the level (won with gold, XP and stars, or lost): the host's way to end it.
        menu.debug = true;

        // The canvas order and banner fitting, woken once its panels are wired.
        GameObject uiManager = MenuNode("UIManager", canvas, false);
        UIManager ui = uiManager.AddComponent<UIManager>();
        ui.mainPanel = game.GetComponent<RectTransform>();
        // The Banner node is created active under the canvas, and its RectTransform is what
        // UIManager gets.
        ui.bannerPanel = MenuNode("Banner", canvas, true).GetComponent<RectTransform>();
        uiManager.SetActive(true);

        // The energy counter keeps its own root, which it carries across scene loads: built once, as the menu's AdsManager.
        if (Energy.Instance == null)
        {
            GameObject energy = MenuNode("Energy", null, true);
            energy.AddComponent<Canvas>();
            Text energyLabel = MenuText("Label", energy, "");
            energy.AddComponent<Energy>().label = energyLabel;
        }

        new GameObject("QuestLogSystem").AddComponent<QuestLogSystem>();
        // The log button's private _questLogWindow is filled with the QuestLogWindow resource; a
        // resource that is not found is passed on as null.
        GameMenuSet(logButton, "_questLogWindow", Resources.Load<QuestLogWindow>("QuestLogWindow"));
    }

    static void GameMenuSet(object target, string field, object value)
    {
        // Only private instance fields declared on the target's own runtime type are found; a
        // wrong name makes GetField return null and SetValue throw.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}
