// Scene part: Level1's game menu canvas, energy and quest log.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Level1GameMenu()
    {
        // The game menu canvas: its panels are wired before GameMenu's Start shows the Normal state.
        GameObject canvas = GameMenuNode("GameMenu", null, true);
        canvas.AddComponent<Canvas>();
        GameMenu menu = canvas.AddComponent<GameMenu>();

        GameObject game = GameMenuNode("GamePanel", canvas, true);
        GameMenuButton("Pause", game, menu.OnPause);
        GameObject log = GameMenuButton("QuestLog", game, null);
        QuestLogButton logButton = log.AddComponent<QuestLogButton>();
        log.GetComponent<Button>().onClick.AddListener(logButton.ShowLogPanel);

        GameObject user = GameMenuNode("UserPanel", canvas, true);
        GameMenuButton("Achievements", user, menu.AchievementsButton);

        GameObject pause = GameMenuNode("PausePanel", canvas, false);
        GameMenuText("Title", pause, "Pause");
        GameMenuButton("Resume", pause, menu.OnBack);
        GameMenuButton("Restart", pause, menu.OnRestart);
        GameMenuButton("Menu", pause, menu.OnMenu);

        GameObject end = GameMenuNode("EndPanel", canvas, false);
        Text final = GameMenuText("FinalLabel", end, "");
        Text gold = GameMenuText("Gold/Value", end, "");
        Text xp = GameMenuText("XP/Value", end, "");
        GameObject stars = GameMenuNode("Stars", end, true);
        Stars starsView = stars.AddComponent<Stars>();
        starsView.stars = new Image[3];
        for (int i = 0; i < 3; i++)
            starsView.stars[i] = GameMenuNode("Star" + (i + 1), stars, true).AddComponent<Image>();
        starsView.empty = GameMenuSprite("StarEmpty");
        starsView.fill = GameMenuSprite("StarFill");
        GameObject next = GameMenuButton("NextLevel", end, menu.OnNextLevel);
        GameMenuButton("Restart", end, menu.OnRestart);
        GameMenuButton("Menu", end, menu.OnMenu);
        GameMenuButton("Share", end, menu.ShareButton_OnClick);
        FinalInfo info = end.AddComponent<FinalInfo>();
        info.finalLabel = final;
        info.goldLabel = gold;
        info.xpLabel = xp;
        info.nextLevelButton = next;

        GameObject loading = GameMenuNode("LoadingPanel", canvas, false);
        GameMenuText("Text", loading, "Loading...");

        GameObject request = GameMenuNode("ReplayRequestPanel", canvas, false);
        GameMenuText("Title", request, "Continue?");
        GameObject fb = GameMenuButton("Facebook", request, menu.FBButton_OnClick);
        GameObject rv = GameMenuButton("RewardedVideo", request, menu.RVButton_OnClick);
        GameMenuButton("NoThanks", request, menu.OnBack);

        GameObject done = GameMenuNode("ReplayDonePanel", canvas, false);
        GameMenuText("Title", done, "Continue!");
        GameMenuButton("Continue", done, menu.OnBack);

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
        menu.addReplaysAmount = 1;
        // The menu's debug keys F1-F5 end the level (won with gold, XP and stars, or lost): the host's way to end it.
        menu.debug = true;

        // The canvas order and banner fitting, woken once its panels are wired.
        GameObject uiManager = GameMenuNode("UIManager", canvas, false);
        UIManager ui = uiManager.AddComponent<UIManager>();
        ui.mainPanel = game.GetComponent<RectTransform>();
        ui.bannerPanel = GameMenuNode("Banner", canvas, true).GetComponent<RectTransform>();
        uiManager.SetActive(true);

        // The energy counter keeps its own root, which it carries across scene loads.
        GameObject energy = GameMenuNode("Energy", null, true);
        energy.AddComponent<Canvas>();
        Text energyLabel = GameMenuText("Label", energy, "");
        energy.AddComponent<Energy>().label = energyLabel;

        new GameObject("QuestLogSystem").AddComponent<QuestLogSystem>();
        GameMenuSet(logButton, "_questLogWindow", Resources.Load<QuestLogWindow>("QuestLogWindow"));
    }

    static GameObject GameMenuNode(string path, GameObject parent, bool active)
    {
        Transform at = parent == null ? null : parent.transform;
        GameObject go = null;
        foreach (string name in path.Split('/'))
        {
            Transform found = at == null ? null : at.Find(name);
            if (found != null) { go = found.gameObject; at = found; continue; }
            go = new GameObject(name);
            go.AddComponent<RectTransform>();
            if (!active) go.SetActive(false);
            if (at != null) go.transform.SetParent(at, false);
            at = go.transform;
        }
        return go;
    }

    static Text GameMenuText(string path, GameObject parent, string text)
    {
        Text t = GameMenuNode(path, parent, true).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static GameObject GameMenuButton(string name, GameObject parent, UnityAction call)
    {
        GameObject go = GameMenuNode(name, parent, true);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (call != null) b.onClick.AddListener(call);
        GameMenuText("Text", go, name);
        return go;
    }

    static Sprite GameMenuSprite(string name)
    {
        Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    static void GameMenuSet(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}
