// Scene part: Level1's quests and mini-games.
// GTAQuestSystem offers the quests (inactive templates; each start runs a fresh copy) in this order: Fire, Talk,
// Trail, Tail, Taxi, TaxiEndless, Race, Casino, Bomb. The event quest, the casino and the gun shop wait in the world.
using Quest.Racing;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds Level1's quest side: the quest UI, the quest system with its nine templates, hooks
    /// into an existing HUD, and then the world-standing event quest and gun shop. The UI and the
    /// system are activated only after the system's fields and quest list are set. The HUD lookup
    /// uses FindObjectOfType, which sees only active objects, so the quest button and
    /// mission-complete hooks are made only if an active GTAUIManager exists when this runs.
    /// </summary>
    static void Level1Quests()
    {
        // The quest UI: the accept window, the skip button, the event text, the quest items.
        GameObject ui = MenuNode("QuestsUI", null, true);
        ui.SetActive(false);
        ui.AddComponent<Canvas>();
        GameObject accept = MenuNode("MissionAcceptWindow", ui, true);
        // The accept window is a UIManageblePanel with pauseNeeded set; GTAQuestSystem gets it and
        // its Text through non-public fields below.
        accept.AddComponent<UIManageblePanel>().pauseNeeded = true;
        Text missionText = MenuNode("Text", accept, true).AddComponent<Text>();
        GameObject eventUi = MenuNode("EventQuestUI", ui, true);
        GameObject eventPanel = MenuNode("Panel", eventUi, true);
        // EventQuestUI gets its panel and text through QuestsSet, since both fields are
        // non-public.
        EventQuestUI eventQuestUi = eventUi.AddComponent<EventQuestUI>();
        QuestsSet(eventQuestUi, "_panel", eventPanel);
        QuestsSet(eventQuestUi, "_text", MenuNode("Text", eventPanel, true).AddComponent<Text>());
        // The skip button is made with no listener; its NextQuest component sits on the same
        // object.
        GameObject skip = MenuButton("NextQuest", ui, null);
        skip.AddComponent<NextQuest>();
        // The dialogs and the talk panel the quests open leave through UIManager, unless the level has one.
        if (Object.FindObjectOfType<UIManager>() == null)
        {
            // The check runs while QuestsUI is still inactive, so only a UIManager elsewhere in
            // the active scene counts. When there is none, one is added here with a Banner node
            // and a Main node as its panels.
            UIManager windows = ui.AddComponent<UIManager>();
            windows.bannerPanel = MenuNode("Banner", ui, true).GetComponent<RectTransform>();
            windows.mainPanel = MenuNode("Main", ui, true).GetComponent<RectTransform>();
        }
        GameObject items = MenuNode("QuestItems", ui, true);
        // InventoryQuestItems takes its empty slot object from Resources under QuestItem;
        // InventoryView on the same node has sorting on.
        items.AddComponent<InventoryQuestItems>().goEmpty = Resources.Load<GameObject>("QuestItem");
        items.AddComponent<InventoryView>().sorting = true;

        GameObject system = new GameObject("QuestSystem");
        // The system stays inactive until its quest array is filled further down, so it wakes with
        // all nine templates present.
        system.SetActive(false);
        GTAQuestSystem quests = system.AddComponent<GTAQuestSystem>();
        QuestsSet(quests, "_missionAcceptWindow", accept.GetComponent<UIManageblePanel>());
        QuestsSet(quests, "_missionText", missionText);
        // Accept and Decline are wired straight to the system's AcceptQuest and DeclineQuest.
        MenuButton("Accept", accept, quests.AcceptQuest);
        MenuButton("Decline", accept, quests.DeclineQuest);

        // The HUD's quest button and the mission-complete window, unless the HUD has them.
        GTAUIManager manager = Object.FindObjectOfType<GTAUIManager>();
        if (manager != null)
        {
            // If the HUD has no quest button, one is made inside its UniversalPanel child (found
            // by name), tagged as UIElement.questButton, with OfferQuest as its click. If it
            // already has one, OfferQuest is added to that button's clicks.
            if (manager.UIElementToButton(UIElement.questButton) == null)
            {
                UIManagebleElement element = MenuButton("QuestButton", manager.transform.Find("UniversalPanel").gameObject, quests.OfferQuest).AddComponent<UIManagebleElement>();
                element.type = UIElementType.Button;
                element.uiType = UIElement.questButton;
                manager.UIType = manager.UIType;
            }
            else
                manager.UIElementToButton(UIElement.questButton).GetComponent<Button>().onClick.AddListener(quests.OfferQuest);
            // The mission-complete prefab is read back through QuestsGet and loaded from Resources
            // only while the field is still empty, so a value already on the HUD is kept.
            if (QuestsGet(manager, "_missionCompleteWindowPrefab") == null)
                QuestsSet(manager, "_missionCompleteWindowPrefab", Resources.Load<GameObject>("MissionCompleteWindow"));
        }

        // Every builder returns the BaseQuest of an inactive root made by QuestsRoot, so
        // everything parented under a root stays inactive with it; the casino's canvas and trigger
        // are made outside its root and stay live.
        quests.quests = new[]
        {
            QuestsFire(), QuestsTalk(), QuestsTrail(), QuestsTail(), QuestsTaxi(), QuestsTaxiEndless(),
            QuestsRace(), QuestsCasino(), QuestsBomb()
        };
        ui.SetActive(true);
        system.SetActive(true);

        // Both are built after the system is active and are not in its quest list.
        QuestsEvent();
        QuestsGunShop();
    }

    /// <summary>
    /// Makes the inactive root each quest hangs from: its name doubles as questName, time is set
    /// directly, and the gold and XP rewards go into non-public fields as boxed ints. Each root
    /// also carries a CompleteBaseQuest, which the talk and bomb quests call with Complete(true).
    /// </summary>
    static BaseQuest QuestsRoot(string name, float time, int gold, int xp)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        BaseQuest quest = go.AddComponent<BaseQuest>();
        quest.questName = name;
        quest.time = time;
        QuestsSet(quest, "_rewardGold", gold);
        QuestsSet(quest, "_rewardXP", xp);
        go.AddComponent<CompleteBaseQuest>();
        return quest;
    }

    static BaseQuest QuestsFire()
    {
        // Fire and Bomb are the only quests given a time, 120; the other seven pass 0.
        BaseQuest quest = QuestsRoot("FireQuest", 120, 150, 100);
        GameObject fire = QuestsObj("Fire", quest.gameObject, new Vector3(40, 1, 10));
        fire.AddComponent<SphereCollider>().radius = 1;
        fire.AddComponent<ParticleSystem>();
        // The flame's health and maxFireResistance are non-public floats, written as 10 and 5.
        FlameObject flame = fire.AddComponent<FlameObject>();
        QuestsSet(flame, "health", 10f);
        QuestsSet(flame, "maxFireResistance", 5f);
        return quest;
    }

    static BaseQuest QuestsTalk()
    {
        BaseQuest quest = QuestsRoot("TalkQuest", 0, 50, 50);
        // The NPC is a copy of the Npc/Passenger prefab from Resources, set at a world position
        // under the quest root; the radius-2 trigger sphere is added to it here.
        GameObject npc = QuestsNpc("TalkingNpc", "Npc/Passenger", quest.gameObject, new Vector3(-50, 0, -10));
        SphereCollider zone = npc.AddComponent<SphereCollider>();
        zone.isTrigger = true;
        zone.radius = 2;
        TalkingWithNPC talk = npc.AddComponent<TalkingWithNPC>();
        talk.steps = new[]
        {
            new TalkingWithNPC.TalkingStep { message = "Hello there" },
            new TalkingWithNPC.TalkingStep { message = "Bring me the money" }
        };
        CompleteBaseQuest complete = quest.GetComponent<CompleteBaseQuest>();
        // When the talk ends, the listener completes this quest through the root's
        // CompleteBaseQuest with true.
        talk.OnEndTalking.AddListener(() => complete.Complete(true));
        return quest;
    }

    static BaseQuest QuestsTrail()
    {
        BaseQuest quest = QuestsRoot("TrailQuest", 0, 100, 100);
        GameObject start = QuestsObj("TrailStart", quest.gameObject, new Vector3(-40, 0, 10));
        start.AddComponent<MeshRenderer>();
        // The four trail points are laid 4 apart along z at x -40: i 0 to 3 gives z 12, 16, 20 and
        // 24, starting 2 past the start marker at z 10. Each point carries an
        // EllipsoidParticleEmitter.
        GameObject trail = QuestsObj("Trail", quest.gameObject, Vector3.zero);
        for (int i = 0; i < 4; i++)
            QuestsObj("P" + i, trail, new Vector3(-40, 0, 12 + 4 * i)).AddComponent<EllipsoidParticleEmitter>();
        // QuestTrackDown sits on the trail node, whose children are the points, and gets the start
        // marker through a non-public field.
        QuestTrackDown track = trail.AddComponent<QuestTrackDown>();
        QuestsSet(track, "_startPoint", start.transform);
        return quest;
    }

    static BaseQuest QuestsTail()
    {
        BaseQuest quest = QuestsRoot("TailQuest", 0, 200, 150);
        // The target NPC starts at z -10 and is given the TailPath node, whose children T0 and T1
        // lead on to z -20 and -40 at the same x of 60.
        GameObject path = QuestsObj("TailPath", quest.gameObject, Vector3.zero);
        QuestsObj("T0", path, new Vector3(60, 0, -20));
        QuestsObj("T1", path, new Vector3(60, 0, -40));
        GameObject npc = QuestsNpc("Target", "Npc/Passenger", quest.gameObject, new Vector3(60, 0, -10));
        npc.AddComponent<RunningToPath>().path = path.transform;
        npc.AddComponent<QuestSpyToNPC>();
        return quest;
    }

    static BaseQuest QuestsTaxi()
    {
        BaseQuest quest = QuestsRoot("TaxiQuest", 0, 250, 150);
        // TaxiJob gets two start-and-end pairs. Each marker is an object with a MeshRenderer under
        // the quest root, and each end lies 30 along x from its start.
        TaxiJob taxi = quest.gameObject.AddComponent<TaxiJob>();
        taxi.positions = new[]
        {
            new TaxiJob.DataPositions { startPosition = QuestsMarker("Start1", quest.gameObject, new Vector3(30, 0, 30)), endPosition = QuestsMarker("End1", quest.gameObject, new Vector3(60, 0, 30)) },
            new TaxiJob.DataPositions { startPosition = QuestsMarker("Start2", quest.gameObject, new Vector3(30, 0, 50)), endPosition = QuestsMarker("End2", quest.gameObject, new Vector3(60, 0, 50)) }
        };
        return quest;
    }

    static BaseQuest QuestsTaxiEndless()
    {
        BaseQuest quest = QuestsRoot("TaxiEndlessQuest", 0, 100, 100);
        // TaxiPermanently uses its own DataPositions type; here each end lies 30 along z from its
        // start, at x 80.
        TaxiPermanently taxi = quest.gameObject.AddComponent<TaxiPermanently>();
        taxi.positions = new[]
        {
            new TaxiPermanently.DataPositions { startPosition = QuestsMarker("Start1", quest.gameObject, new Vector3(80, 0, -10)), endPosition = QuestsMarker("End1", quest.gameObject, new Vector3(80, 0, 20)) },
            new TaxiPermanently.DataPositions { startPosition = QuestsMarker("Start2", quest.gameObject, new Vector3(80, 0, 40)), endPosition = QuestsMarker("End2", quest.gameObject, new Vector3(80, 0, 70)) }
        };
        return quest;
    }

    static BaseQuest QuestsRace()
    {
        BaseQuest quest = QuestsRoot("RaceQuest", 0, 300, 200);
        GameObject root = quest.gameObject;
        // One AudioSource on the root is shared by RaceGame and StartRacing.
        root.AddComponent<AudioSource>();
        GameObject canvas = MenuNode("RaceUI", root, true);
        canvas.AddComponent<Canvas>();
        Text position = MenuNode("Position", canvas, true).AddComponent<Text>();
        Text startTime = MenuNode("StartTime", canvas, true).AddComponent<Text>();
        GameObject startTimePosition = MenuNode("StartTimePosition", canvas, true);

        GameObject points = QuestsObj("CheckPoints", root, Vector3.zero);
        // Three checkpoints: CP0 at (30, 0, -50), CP1 at (30, 0, -70) and CP2 at (50, 0, -70).
        // Only the last index, 2, gets isFinishPoint.
        Vector3[] at = { new Vector3(30, 0, -50), new Vector3(30, 0, -70), new Vector3(50, 0, -70) };
        GetCheckPoint first = null;
        for (int i = 0; i < at.Length; i++)
        {
            GameObject cp = QuestsObj("CP" + i, points, at[i]);
            SphereCollider trigger = cp.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 3;
            // Each checkpoint starts with its trigger, map mark and mesh renderer disabled, so it
            // neither detects anything nor shows until these are turned on.
            trigger.enabled = false;
            GetCheckPoint check = cp.AddComponent<GetCheckPoint>();
            check.isFinishPoint = i == at.Length - 1;
            cp.AddComponent<IndicateObjOnMap>().enabled = false;
            // The Mesh child is given the same world position as its checkpoint, so it sits at the
            // checkpoint's origin.
            QuestsObj("Mesh", cp, at[i]).AddComponent<MeshRenderer>().enabled = false;
            // CP0 is kept as the first checkpoint, both as the rival's AI target and for the start
            // gate.
            if (i == 0)
                first = check;
        }

        GameObject rival = QuestsObj("RivalCar", root, new Vector3(35, 0, -30));
        rival.AddComponent<Rigidbody>().mass = 1000;
        BoxCollider body = rival.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 0.75f, 0);
        body.size = new Vector3(2, 1.5f, 4);
        rival.AddComponent<CarLife>().destroyGOAfterDeath = false;
        // The rival's AI targets CP0, is capped at a maximumSpeed of 20 and starts disabled; the
        // OnStartRace listener below is what enables it.
        RCC_AICarController rivalAi = rival.AddComponent<RCC_AICarController>();
        rivalAi.target = first.transform;
        rivalAi.maximumSpeed = 20;
        rivalAi.enabled = false;

        RaceGame race = root.AddComponent<RaceGame>();
        QuestsSet(race, "_positionText", position);
        race.goCheckPoints = points;
        race.audioSource = root.GetComponent<AudioSource>();
        race.carsInRace = new[] { rival };
        // OnStartRace is replaced with a fresh UnityEvent before the rival listener is added, so
        // that listener is the only one added here.
        race.OnStartRace = new UnityEvent();
        race.OnStartRace.AddListener(() => rivalAi.enabled = true);
        // The Timer's Text starts disabled; its RaceTimer is set to 120 seconds.
        GameObject timer = MenuNode("Timer", canvas, true);
        timer.AddComponent<Text>().enabled = false;
        timer.AddComponent<RaceTimer>().timeInSeconds = 120;

        GameObject gate = QuestsObj("StartGate", root, new Vector3(30, 0, -30));
        BoxCollider gateTrigger = gate.AddComponent<BoxCollider>();
        gateTrigger.isTrigger = true;
        // The gate trigger, with centre 1.3 and height 2, spans y 0.3 to 2.3 above the gate, and
        // is 4 wide and 6 long.
        gateTrigger.center = new Vector3(0, 1.3f, 0);
        gateTrigger.size = new Vector3(4, 2, 6);
        gate.AddComponent<IndicateObjOnMap>();
        QuestsObj("Mesh", gate, gate.transform.position).AddComponent<MeshRenderer>();
        // StartRacing gets a countdown of 3, the StartTime text and its anchor, the shared audio
        // source and CP0, and it starts disabled.
        StartRacing starter = gate.AddComponent<StartRacing>();
        starter.timeToStart = 3;
        starter.textTime = startTime;
        starter.textTimePosition = startTimePosition.transform;
        starter.audioSource = root.GetComponent<AudioSource>();
        starter.firstGetCheckPoint = first;
        starter.enabled = false;
        return quest;
    }

    static BaseQuest QuestsCasino()
    {
        // The casino itself stays in the world; the quest only listens to it.
        GameObject canvas = MenuNode("Casino", null, true);
        // Made with no parent, the casino canvas is active as soon as it exists, unlike the quest
        // templates; only its panel starts hidden.
        canvas.AddComponent<Canvas>();
        GameObject panel = MenuNode("CasinoPanel", canvas, true);
        panel.SetActive(false);
        GameObject barrels = MenuNode("Barrels", panel, true);
        // Five barrels, each with a cellSize of 100 and five BarrelElement images named 1 to 5.
        for (int b = 0; b < 5; b++)
        {
            GameObject barrel = MenuNode("Barrel" + b, barrels, true);
            Barrel strip = barrel.AddComponent<Barrel>();
            strip.cellSize = 100;
            for (int e = 1; e <= 5; e++)
            {
                GameObject element = MenuNode(e.ToString(), barrel, true);
                element.AddComponent<Image>();
                element.AddComponent<BarrelElement>();
            }
        }
        CasinoController casino = canvas.AddComponent<CasinoController>();
        casino.casinoPanel = panel.GetComponent<RectTransform>();
        Text rate = MenuNode("Rate", panel, true).AddComponent<Text>();
        // The rate text starts at startRate and is rewritten each time the controller raises
        // OnChangeRate.
        rate.text = casino.startRate.ToString();
        casino.OnChangeRate += value => rate.text = value.ToString();
        MenuButton("Play", panel, casino.PlayButton);
        MenuButton("RateUp", panel, casino.AddRate);
        MenuButton("RateDown", panel, casino.RemoveRate);
        MenuButton("Bonus", panel, casino.GetBonus);
        MenuButton("Close", panel, casino.Close);

        // The trigger has no parent and sits in the world at (-30, 0, -30); its 3 by 3 box, with
        // centre 1 and height 2, spans y 0 to 2.
        GameObject trigger = QuestsObj("CasinoTrigger", null, new Vector3(-30, 0, -30));
        BoxCollider box = trigger.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(3, 2, 3);
        trigger.AddComponent<CasinoTrigger>();

        // The root gets CasinoQuest with wonCount 100; no reference to the controller or the
        // trigger is set on it here.
        BaseQuest quest = QuestsRoot("CasinoQuest", 0, 100, 100);
        quest.gameObject.AddComponent<CasinoQuest>().wonCount = 100;
        return quest;
    }

    static BaseQuest QuestsBomb()
    {
        BaseQuest quest = QuestsRoot("BombQuest", 120, 300, 200);
        GameObject canvas = MenuNode("BombPanel", quest.gameObject, true);
        canvas.AddComponent<Canvas>();
        // The bomb panel is a child of the quest root, so it stays inactive with the template; the
        // Timer node gets a Text and a TimerBomb.
        MenuNode("Timer", canvas, true).AddComponent<Text>().gameObject.AddComponent<TimerBomb>();
        GameObject buttons = MenuNode("Buttons", canvas, true);
        // Nine buttons, B0 to B8, are made under Buttons with a null listener, and each gets a
        // SelectImage.
        for (int i = 0; i < 9; i++)
        {
            GameObject button = MenuButton("B" + i, buttons, null);
            button.AddComponent<SelectImage>();
        }
        GameObject lamps = MenuNode("Lamps", canvas, true);
        // The three lamps, Lamp1 to Lamp3, start inactive and are handed to PanelLamps as an array
        // through its non-public _lamps field.
        GameObject[] lit = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            lit[i] = MenuNode("Lamp" + (i + 1), lamps, true);
            lit[i].AddComponent<Image>();
            lit[i].SetActive(false);
        }
        PanelLamps panelLamps = lamps.AddComponent<PanelLamps>();
        QuestsSet(panelLamps, "_lamps", lit);
        GameObject hint = MenuNode("Hint", canvas, true);
        hint.AddComponent<Text>().text = "Repeat the sequence";
        GameObject lockPanel = MenuNode("Lock", canvas, true);
        lockPanel.SetActive(false);
        // SimonGame gets the button panel, lamps, hint and lock panel through non-public fields,
        // and its onGameComplete completes the quest with true.
        SimonGame simon = canvas.AddComponent<SimonGame>();
        QuestsSet(simon, "_panelButtons", buttons.GetComponent<RectTransform>());
        QuestsSet(simon, "_panelLamps", panelLamps);
        QuestsSet(simon, "_panelHint", hint);
        QuestsSet(simon, "_panelLock", lockPanel);
        CompleteBaseQuest complete = quest.GetComponent<CompleteBaseQuest>();
        simon.onGameComplete.AddListener(() => complete.Complete(true));
        // The Start button sits inside the hint; its click gets OnCliclTutorialBtn through
        // MenuButton and StartGame as a second listener.
        MenuButton("Start", hint, simon.OnCliclTutorialBtn).GetComponent<Button>().onClick.AddListener(simon.StartGame);
        return quest;
    }

    // The event quest waits far from the start; its first step spawns the enemies when the player comes near.
    static void QuestsEvent()
    {
        // The event quest has no parent, so it is not one of GTAQuestSystem's templates; it is
        // kept inactive while its item list and start text are set.
        GameObject go = QuestsObj("EventQuest", null, new Vector3(-95, 0, -95));
        go.SetActive(false);
        EventQuestBase eventQuest = go.AddComponent<EventQuestBase>();
        // Two EventQuestItem assets are loaded from Resources under EventQuests; an asset missing
        // there loads as null into the array.
        eventQuest.EventQuestItemList = new[]
        {
            Resources.Load<EventQuestItem>("EventQuests/KillEnemy"), Resources.Load<EventQuestItem>("EventQuests/DefuseBomb")
        };
        QuestsSet(eventQuest, "_textStart", "Clear the yard");
        go.SetActive(true);
    }

    static void QuestsGunShop()
    {
        // The shop trigger, 4 by 4 with centre 1 and height 2, spans y 0 to 2 at (0, 0, 60).
        GameObject trigger = QuestsObj("GunShop", null, new Vector3(0, 0, 60));
        BoxCollider box = trigger.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(4, 2, 4);
        trigger.AddComponent<GunShopPlayerTrigger>();

        GameObject canvas = MenuNode("GunShopUI", null, true);
        // The shop canvas is inactive while it is built. Magaz starts hidden and is handed to
        // MagazBtn, whose OnClick becomes the button's click listener.
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        GameObject panel = MenuNode("GunShopPanel", canvas, true);
        MenuNode("Text", panel, true).AddComponent<Text>().text = "Gun shop";
        GameObject magaz = MenuNode("Magaz", panel, true);
        magaz.SetActive(false);
        GameObject button = MenuButton("MagazBtn", panel, null);
        MagazBtn magazBtn = button.AddComponent<MagazBtn>();
        magazBtn.magaz = magaz.transform;
        button.GetComponent<Button>().onClick.AddListener(magazBtn.OnClick);
        // The game stays paused in the shop until Leave resumes it; walking out closes the panel.
        MenuButton("Leave", panel, () => AppInfo.Instance.Pause = false);
        // GunShopUIController gets the panel through a non-public field before the canvas wakes.
        QuestsSet(canvas.AddComponent<GunShopUIController>(), "_uiPanel", panel.transform);
        canvas.SetActive(true);
    }

    static GameObject QuestsNpc(string name, string prefab, GameObject parent, Vector3 position)
    {
        // Instantiate places the prefab copy under the parent, and then its name and world
        // position are set; a prefab missing from Resources makes Instantiate throw.
        GameObject npc = (GameObject)Object.Instantiate(Resources.Load<GameObject>(prefab), parent.transform);
        npc.name = name;
        npc.transform.position = position;
        return npc;
    }

    static GameObject QuestsMarker(string name, GameObject parent, Vector3 position)
    {
        // A marker is an empty object with a MeshRenderer at a world position under the parent.
        GameObject marker = QuestsObj(name, parent, position);
        marker.AddComponent<MeshRenderer>();
        return marker;
    }

    static GameObject QuestsObj(string name, GameObject parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        // The parent is optional. SetParent keeps a zero local offset, and the world position set
        // next then places the object exactly where it is given, whatever the parent's own
        // position.
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// Does the same walk as PlayerSet: it searches the target's type and then each base type,
    /// since GetField on a derived type does not return a base class's private fields. It returns
    /// null when no type declares the field.
    /// </summary>
    static System.Reflection.FieldInfo QuestsField(object target, string field)
    {
        System.Reflection.FieldInfo f = null;
        for (System.Type t = target.GetType(); f == null && t != null; t = t.BaseType)
            f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
        return f;
    }

    /// <summary>
    /// QuestsGet and QuestsSet both throw a NullReferenceException when QuestsField finds nothing.
    /// </summary>
    static object QuestsGet(object target, string field) { return QuestsField(target, field).GetValue(target); }
    static void QuestsSet(object target, string field, object value) { QuestsField(target, field).SetValue(target, value); }
}
