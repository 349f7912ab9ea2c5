// Scene part: the main menu.
using System.Collections.Generic;
using MainCharacter;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static void MenuScene()
    {
        // The menu's camera is tagged MainCamera.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

        // Objects that live across scenes, as the menu scene holds them.
        if (AdsManager.Instance == null)
            new GameObject("AdsManager").AddComponent<AdsManager>();
        // AppUsers is instantiated on every menu load, unlike the two guarded singletons; the
        // renames drop Unity's "(Clone)" suffix so Find paths can use the plain names.
        Object.Instantiate(Resources.Load<GameObject>("AppUsers")).name = "AppUsers";
        if (AchievementsUI.Instance == null)
            Object.Instantiate(Resources.Load<GameObject>("AchievementUI")).name = "AchievementUI";
        // Its debug panel (OnGUI): a button per achievement adds progress, two more add XP and gold.
        AchievementsUI.Instance.debug = true;

        // The canvas is built inactive and woken once wired, as a scene loads its objects.
        GameObject canvas = MenuNode("Canvas", null, true);
        // MenuNode creates the canvas active, so it is switched off here; every panel below is
        // built under an inactive parent.
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        MainMenu menu = canvas.AddComponent<MainMenu>();
        menu.login = true;
        UIManager ui = canvas.AddComponent<UIManager>();
        ui.bannerPanel = MenuNode("Banner", canvas, true).GetComponent<RectTransform>();

        GameObject init = MenuNode("InitPanel", canvas, true);
        // InitPanel is the only panel created active; the other panels start hidden.
        menu.notify = MenuText("Notify", init, "");
        menu.confirmButton = MenuButton("Confirm", init, menu.BackButton);

        GameObject main = MenuNode("MainPanel", canvas, false);
        ui.mainPanel = main.GetComponent<RectTransform>();
        MenuButton("Play", main, menu.PlayButton);
        MenuButton("Settings", main, menu.SettingsButton);
        MenuButton("Achievements", main, menu.AchievementsButton);
        MenuButton("Collection", main, menu.CollectionButton_OnClick);
        MenuButton("Leaderboard", main, menu.LeaderboardButton_OnClick);
        menu.shopButton = MenuButton("Shop", main, menu.ShopButton_OnClick);
        menu.itwusButton = MenuButton("ITWUS", main, menu.ITWUSButton_OnClick);
        MenuButton("VK", main, menu.VKButton_OnClick);
        // exitButton takes the Button component, while the other button fields take the
        // GameObject.
        menu.exitButton = MenuButton("Exit", main, menu.ExitButton).GetComponent<Button>();
        menu.followUsButton = MenuUrlButton("FollowUs", main, "follow_us");
        menu.moreAppsButton = MenuUrlButton("MoreApps", main, "more_apps");
        MenuButton("Rate", main, null).AddComponent<RateButton>();
        MenuCharacters(main);

        GameObject settings = MenuNode("SettingsPanel", canvas, false);
        SoundSettings sound = settings.AddComponent<SoundSettings>();
        // MenuSlider drops the slider's value and calls the parameterless handler on each change.
        sound.soundVolume = MenuSlider("SoundSlider", settings, sound.SoundSlider_OnUpdate);
        sound.musicVolume = MenuSlider("MusicSlider", settings, sound.MusicSlider_OnUpdate);
        MenuButton("Sound", settings, sound.Sound);
        // MenuNode finds the Sound button made on the line above and adds On and Off as its
        // children.
        sound.soundOn = MenuNode("Sound/On", settings, true);
        sound.soundOff = MenuNode("Sound/Off", settings, true);
        MenuButton("Music", settings, sound.Music);
        sound.musicOn = MenuNode("Music/On", settings, true);
        sound.musicOff = MenuNode("Music/Off", settings, true);
        MenuButton("Privacy", settings, menu.OpenPrivacyPolicyButton_OnClick);
        menu.privacyPolicyAcceptImage = MenuNode("PrivacyAccepted", settings, true);
        menu.privacyPolicyAcceptImage.AddComponent<Image>();
        MenuButton("Back", settings, menu.BackButton);

        GameObject levels = MenuNode("LevelsPanel", canvas, false);
        LevelsUI grid = levels.AddComponent<LevelsUI>();
        grid.buttonPrefab = Resources.Load<LevelButton>("LevelButton");
        grid.container = MenuNode("Grid", levels, true);
        MenuButton("Back", levels, menu.BackButton);

        GameObject exit = MenuNode("ExitPanel", canvas, false);
        MenuText("Question", exit, "Exit?");
        MenuButton("Yes", exit, menu.ExitButton);
        MenuButton("No", exit, menu.BackButton);

        GameObject loading = MenuNode("LoadingPanel", canvas, false);
        MenuText("Text", loading, "Loading...");

        GameObject social = MenuNode("SocialPanel", canvas, false);
        menu.facebookButtonH = MenuButton("Facebook", social, menu.FBButton_OnClick);
        // One Facebook button fills both the horizontal and the vertical field.
        menu.facebookButtonV = menu.facebookButtonH;
        MenuButton("Email", social, menu.EmailButton_OnClick);
        MenuButton("Skip", social, menu.BackButton);

        GameObject email = MenuNode("EmailPanel", canvas, false);
        menu.emailInputField = MenuNode("Input", email, true).AddComponent<InputField>();
        MenuButton("Confirm", email, menu.ConfirmEmailButton_OnClick);
        MenuButton("Back", email, menu.BackButton);

        GameObject privacy = MenuNode("PrivacyPanel", canvas, false);
        MenuText("Text", privacy, "Privacy policy");
        MenuButton("Accept", privacy, menu.BackButton);

        menu.initPanel = init;
        menu.mainPanel = main;
        menu.settingsPanel = settings;
        menu.levelsPanel = levels;
        menu.exitPanel = exit;
        menu.loadingPanel = loading;
        menu.socialPanel = social;
        menu.emailPanel = email;
        menu.privacyPolicyPanel = privacy;

        FontsManager fonts = canvas.AddComponent<FontsManager>();
        fonts.fontMap = ScriptableObject.CreateInstance<FontMap>();
        fonts.fontMap.langfontpairs = new List<LangFontPair>();
        foreach (string lang in new[] { "English", "Russian", "Spanish", "Chinese", "Japanese" })
            fonts.fontMap.langfontpairs.Add(new LangFontPair { lang = lang, font = new Font(lang + "Font") });
        // Labels whose keys the localization table holds follow the language, as the character row's name does.
        foreach (Text label in canvas.GetComponentsInChildren<Text>(true))
            if (label.text == "Play" || label.text == "Settings" || label.text == "Back") label.gameObject.AddComponent<XLocalize>().Key = label.text;

        canvas.SetActive(true);
    }

    // The character row: a button per character, and a name and picture that follow the choice.
    static void MenuCharacters(GameObject parent)
    {
        // The two buttons carry charID 0 and 1, matching the order of the "user_0" and "user_1"
        // keys and sprites.
        GameObject row = MenuNode("Characters", parent, true);
        for (int i = 0; i < 2; i++)
            MenuButton("Character" + i, row, null).AddComponent<SetCharacterIDBtn>().charID = i;
        MenuNode("Name", row, true).AddComponent<Text>();
        // The Name label's key starts as "user", and AutoReplaceUserLocKey is given the
        // per-character keys.
        row.transform.Find("Name").gameObject.AddComponent<XLocalize>().Key = "user";
        AutoReplaceUserLocKey names = row.AddComponent<AutoReplaceUserLocKey>();
        names.replaceByLockKey = new[] { "user_0", "user_1" };
        MenuNode("Picture", row, true).AddComponent<Image>().sprite = MenuSprite("user");
        AutoReplaceUserSprite pictures = row.AddComponent<AutoReplaceUserSprite>();
        pictures.replaceBySprites = new[] { MenuSprite("user_0"), MenuSprite("user_1") };
    }

    static GameObject MenuNode(string path, GameObject parent, bool active)
    {
        Transform at = parent == null ? null : parent.transform;
        GameObject go = null;
        // Each segment is looked up under the node reached so far and reused if found; otherwise
        // it is created with a RectTransform. "Sound/On" under settings reuses Sound and creates
        // On, and with no parent the first segment always makes a new root.
        foreach (string name in path.Split('/'))
        {
            Transform found = at == null ? null : at.Find(name);
            if (found != null) { go = found.gameObject; at = found; continue; }
            go = new GameObject(name);
            go.AddComponent<RectTransform>();
            // The active flag affects only nodes created here, and they are switched off before
            // parenting; a reused node keeps its own state.
            if (!active) go.SetActive(false);
            if (at != null) go.transform.SetParent(at, false);
            at = go.transform;
        }
        return go;
    }

    static Text MenuText(string path, GameObject parent, string text)
    {
        Text t = MenuNode(path, parent, true).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static GameObject MenuButton(string name, GameObject parent, UnityAction call)
    {
        GameObject go = MenuNode(name, parent, true);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (call != null) b.onClick.AddListener(call);
        // Each button's label is a child node named "Text" whose text is the button's name, which
        // is what Show prints.
        MenuText("Text", go, name);
        return go;
    }

    static OpenURL MenuUrlButton(string name, GameObject parent, string analText)
    {
        GameObject go = MenuButton(name, parent, null);
        OpenURL url = go.AddComponent<OpenURL>();
        url.analText = analText;
        go.GetComponent<Button>().onClick.AddListener(url.OnClick);
        return url;
    }

    static Slider MenuSlider(string name, GameObject parent, UnityAction call)
    {
        Slider s = MenuNode(name, parent, true).AddComponent<Slider>();
        // The float the slider passes is ignored.
        s.onValueChanged.AddListener(v => call());
        return s;
    }

    static Sprite MenuSprite(string name)
    {
        // Every sprite is a blank 1×1 texture, so only its name tells sprites apart.
        Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }
}
