// Scene part: Level1's player, camera rig, HUD and cars.
// Objects are built inactive and wired, then woken in the scene's order (masters, camera, player, cars, HUD).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

public static partial class Scenes
{
    /// <summary>
    /// Builds Level1's player side in a fixed order: the event masters and sound player, the floor,
    /// the camera rig, the player, two cars, the props, and last the HUD. The HUD comes last
    /// because it is handed the finished player and reads that player's CharLife for its health
    /// bar, so the player must already carry that component.
    /// </summary>
    static void Level1Player()
    {
        // The masters and the sound player are created active, so they wake as soon as they are
        // made, ahead of the rig and the player built below.
        new GameObject("NPCEventMaster").AddComponent<NPCEventMaster>();
        new GameObject("TrafficEventMaster").AddComponent<TrafficEventMaster>();
        GameObject sound = new GameObject("SoundPlayer");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundPlayer>();

        GameObject floor = new GameObject("Floor");
        // The floor's box is 1 high and centred at y -0.5, so its top face lies at y 0 (-0.5 + 0.5
        // = 0). The player's capsule, the cars' boxes and the props' boxes all have their bottoms
        // at their own origin, so at y 0 they rest on this face.
        floor.transform.position = new Vector3(0, -0.5f, 0);
        floor.AddComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);

        // The camera rig: the car camera and the character camera take turns; the pick-up camera waits.
        GameObject rig = new GameObject("CameraRig");
        // The rig stays inactive while its components are added, so their Awake and OnEnable run
        // only at the SetActive(true) below, once the tagged camera child exists. Of the three rig
        // components only CameraFollowChar starts enabled.
        rig.SetActive(false);
        rig.AddComponent<RCC_Camera>().enabled = false;
        rig.AddComponent<CameraFollowChar>();
        rig.AddComponent<PickingUpObjectCamera>().enabled = false;
        GameObject cam = PlayerChild("Camera", rig);
        // The MainCamera tag is what Unity's Camera.main looks for, so this child is the camera
        // returned there.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        rig.SetActive(true);

        // The player.
        GameObject player = new GameObject("Player");
        // The player stays inactive until every component, the fight settings and the head bar are
        // in place, so all of them wake together at the SetActive(true) below.
        player.SetActive(false);
        player.tag = "Player";
        player.AddComponent<Rigidbody>().mass = 70;
        CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
        // With centre 0.9 and height 1.8 the capsule spans y 0 to 1.8 above the player's origin
        // (0.9 - 0.9 and 0.9 + 0.9), so the feet sit on the floor's top face.
        capsule.center = new Vector3(0, 0.9f, 0);
        capsule.radius = 0.4f;
        capsule.height = 1.8f;
        player.AddComponent<Animator>();
        GTAThirdPersonCharacter character = player.AddComponent<GTAThirdPersonCharacter>();
        character.characterFraction = CharacterFraction.Player;
        player.AddComponent<GTAThirdPersonUserControl>();
        CharLife life = player.AddComponent<CharLife>();
        // destroyGOAfterDeath false keeps the player object in the scene after death; the HUD's
        // HealthbarA keeps a reference to this CharLife.
        life.destroyGOAfterDeath = false;
        CharInventory inventory = player.AddComponent<CharInventory>();
        inventory.AidKit = 1;
        inventory.EnergyDrink = 1;
        player.AddComponent<Inventory>();
        player.AddComponent<CharParameters_Kostil>();
        player.AddComponent<PlayerState>();
        player.AddComponent<CarDetecting>();
        FightningController fight = player.AddComponent<FightningController>();
        // The fight distances and the enemy cap are non-public fields, so they are written through
        // PlayerSet by reflection; all three are passed as boxed floats.
        PlayerSet(fight, "_farDistance", 15f);
        PlayerSet(fight, "_nearDistance", 3f);
        PlayerSet(fight, "_maxActiveEnemies", 2f);
        player.AddComponent<RagdollHelper>();
        // The bar over the head.
        GameObject headBar = PlayerChild("Healthbar", player);
        // The head bar sits 2.3 above the player's origin, 0.5 above the capsule's top at 1.8.
        headBar.transform.localPosition = new Vector3(0, 2.3f, 0);
        headBar.AddComponent<Canvas>();
        Healthbar bar = headBar.AddComponent<Healthbar>();
        // The head bar is marked inWorld, with showTime 2 and disappearingTime 1, the same timings
        // the HUD's HealthbarA gets; its Fill child's Image is handed over as its healthbar.
        bar.inWorld = true;
        bar.showTime = 2;
        bar.disappearingTime = 1;
        bar.healthbar = PlayerChild("Fill", headBar).AddComponent<Image>();
        player.SetActive(true);

        // A parked car (no seat of its own: the driver is hidden) and a driveable car.
        PlayerCar("ParkedCar", new Vector3(-10, 0, 0), false).AddComponent<StayCar>();
        // The parked car is built with seated false, so its CarSeatsSystem gets no seat, enter
        // point or door, and StayCar is added after PlayerCar has already woken it. The driveable
        // car gets all three seat references and a blue map mark.
        GameObject car = PlayerCar("Car", new Vector3(10, 0, 0), true);
        car.AddComponent<IndicateObjOnMap>().Color = Color.blue;

        // A prop to lift, money packs, a hydrant and a sign held by joints.
        GameObject box = PlayerProp("Box", new Vector3(0, 0, 8), 5);
        // The box is a 5 kg prop marked IsPivotInCenter for PickableObject.
        box.AddComponent<PickableObject>().IsPivotInCenter = true;
        // Three trigger spheres, MoneyPack1 to MoneyPack3, are laid 2 apart along x at z -5: i 0,
        // 1 and 2 give x 0, 2 and 4. Each sits at y 0.5 with the default radius of 0.5, so it
        // spans y 0 to 1.
        for (int i = 0; i < 3; i++)
        {
            GameObject money = new GameObject("MoneyPack" + (i + 1));
            money.transform.position = new Vector3(2 * i, 0.5f, -5);
            SphereCollider trigger = money.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            money.AddComponent<MoneyPachka>();
        }
        GameObject hydrant = new GameObject("Hydrant");
        // The hydrant is inactive while its model, joint and spray are built, so GidrantLife wakes
        // only after its children exist.
        hydrant.SetActive(false);
        hydrant.transform.position = new Vector3(10, 0, 14);
        GameObject model = PlayerChild("Model", hydrant);
        Rigidbody modelBody = model.AddComponent<Rigidbody>();
        modelBody.mass = 20;
        modelBody.drag = 1;
        model.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        // A FixedJoint with no connected body holds the model to its place in the world until a
        // force over 2000 breaks it; after that the 20 kg body with drag 1 is free to move.
        model.AddComponent<FixedJoint>().breakForce = 2000;
        GameObject hose = PlayerChild("Spray", hydrant);
        hose.AddComponent<ParticleSystem>();
        // The spray child is switched off before the hydrant wakes, so its particle system starts
        // hidden.
        hose.SetActive(false);
        hydrant.AddComponent<GidrantLife>();
        hydrant.SetActive(true);
        // The sign is a 10 kg prop held to the world with the same 2000 break force as the
        // hydrant's model, and it carries PivotKostilPickableObject in place of the box's
        // PickableObject.
        GameObject sign = PlayerProp("Sign", new Vector3(10, 0, 24), 10);
        sign.AddComponent<FixedJoint>().breakForce = 2000;
        sign.AddComponent<PivotKostilPickableObject>();

        PlayerHud(player);
    }

    // The HUD: GTAUIManager and UIChanger switch the panels; bars, kits and drinks, the minimap.
    static void PlayerHud(GameObject player)
    {
        // The HUD is inactive while it is built; GTAUIManager's panel fields are all written at
        // the end, before the SetActive(true), so they are already set when it wakes.
        GameObject hud = MenuNode("HUD", null, true);
        hud.SetActive(false);
        hud.AddComponent<Canvas>();
        GTAUIManager manager = hud.AddComponent<GTAUIManager>();
        hud.AddComponent<UIChanger>();

        // PlayerPanel's third argument sets the panel's useMinimapKostil: false here and for
        // CharPanel and JoystickPanel, true for the move, fight and car panels.
        UIManageblePanel universal = PlayerPanel("UniversalPanel", hud, false);
        // Each of these buttons calls Engine.PressButton with an input name on click and is also
        // tagged with a UIElement through UIManagebleElement.
        PlayerButton("CarEnter", universal.gameObject, UIElement.carEnterButton, () => Engine.PressButton("Submit"));
        PlayerButton("PickUp", universal.gameObject, UIElement.superPowerButton, () => Engine.PressButton("PickUpObject"));
        PlayerButton("TakeGun", universal.gameObject, UIElement.takeGun, () => Engine.PressButton("NextWeapon"));
        MenuNode("LifeIndicator", universal.gameObject, true).AddComponent<Image>().gameObject.AddComponent<LifeIndicator>();
        MenuNode("StaminaIndicator", universal.gameObject, true).AddComponent<Image>().gameObject.AddComponent<StaminaIndicator>();
        // HealthbarA is tied to the player's CharLife through dObj. The player was activated
        // before PlayerHud is called, so GetComponent finds it; its timings match the head bar's.
        GameObject healthA = MenuNode("HealthbarA", universal.gameObject, true);
        HealthbarA barA = healthA.AddComponent<HealthbarA>();
        barA.healthbar = MenuNode("Fill", healthA, true).AddComponent<Image>();
        barA.dObj = player.GetComponent<CharLife>();
        barA.showTime = 2;
        barA.disappearingTime = 1;
        // UseAid keeps the settings PlayerItemButton gives every item button; only the drink below
        // has its ad type and amount changed.
        PlayerItemButton<UseAid>("UseAid", universal.gameObject);
        // With no drinks left, the drink button asks (DialogWindowExpPoint) before its video; the kit's shows it at once.
        UseEnergetic drink = PlayerItemButton<UseEnergetic>("UseEnergetic", universal.gameObject);
        // Both fields are non-public, so they go through PlayerSet; the drink's ad display is set
        // to ShowADSType.once with an amount of 1.
        PlayerSet(drink, "_showAdsType", ShowADSType.once);
        PlayerSet(drink, "_showAmount", 1);

        UIManageblePanel move = PlayerPanel("CharMovePanel", hud, true);
        // Jump is passed a null UIElement, so PlayerButton gives it no UIManagebleElement; it is a
        // plain click to the Jump input.
        PlayerButton("Jump", move.gameObject, null, () => Engine.PressButton("Jump"));
        MenuNode("ImageCurExp", move.gameObject, true).AddComponent<Image>().gameObject.AddComponent<ImageCurExp>();
        UIManageblePanel fightPanel = PlayerPanel("CharFightPanel", hud, true);
        PlayerButton("Hit", fightPanel.gameObject, UIElement.hitButton, () => Engine.PressButton("Fire1"));
        UIManageblePanel carPanel = PlayerPanel("CarPanel", hud, true);
        MenuNode("Drive", carPanel.gameObject, true).AddComponent<Text>().text = "Drive";
        UIManageblePanel charPanel = PlayerPanel("CharPanel", hud, false);
        UIManageblePanel joystick = PlayerPanel("JoystickPanel", hud, false);

        // The minimap: the map image turns and slides under the camera; marks sit above it.
        GameObject minimap = MenuNode("MiniMap", hud, true);
        // The Map child is 500 by 500 inside a 200 by 200 window, 2.5 times as large on each side.
        minimap.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
        GameObject map = MenuNode("Map", minimap, true);
        map.GetComponent<RectTransform>().sizeDelta = new Vector2(500, 500);
        map.AddComponent<RawImage>();
        map.AddComponent<MiniMapSpriteController>();
        GameObject marks = MenuNode("Marks", minimap, true);
        marks.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
        // The marks controller sits on the minimap root; its mark prefab is loaded from Resources
        // by the name MiniMapMark, and its marks go under the Marks node, which has the window's
        // 200 by 200 size.
        MiniMapMarksController marksController = minimap.AddComponent<MiniMapMarksController>();
        PlayerSet(marksController, "_markPrefab", Resources.Load<MiniMapMark>("MiniMapMark"));
        PlayerSet(marksController, "_marksParent", marks.transform);

        // The panels are handed to the manager only now, after all of them exist; the car panels
        // go in as a one-element array.
        PlayerSet(manager, "_universalPanel", universal);
        PlayerSet(manager, "_charMovePanel", move);
        PlayerSet(manager, "_charFightPanel", fightPanel);
        PlayerSet(manager, "_carControllerPanels", new[] { carPanel });
        PlayerSet(manager, "_charPanel", charPanel);
        PlayerSet(manager, "_charJoystickPanel", joystick);
        PlayerSet(manager, "_minimapKostil", minimap);
        hud.SetActive(true);
    }

    /// <summary>
    /// Creates a named child. SetParent with worldPositionStays false keeps its local position at
    /// zero, so it starts at its parent's origin, and callers then set localPosition as an offset.
    /// </summary>
    static GameObject PlayerChild(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static UIManageblePanel PlayerPanel(string name, GameObject hud, bool minimap)
    {
        UIManageblePanel panel = MenuNode(name, hud, true).AddComponent<UIManageblePanel>();
        panel.useMinimapKostil = minimap;
        return panel;
    }

    /// <summary>
    /// Every button gets its click listener; only when type has a value does it also get a
    /// UIManagebleElement marked as a Button of that UIElement. A null type returns early.
    /// </summary>
    static GameObject PlayerButton(string name, GameObject parent, UIElement? type, UnityAction call)
    {
        GameObject go = MenuNode(name, parent, true);
        go.AddComponent<Image>();
        go.AddComponent<Button>().onClick.AddListener(call);
        if (type == null)
            return go;
        UIManagebleElement element = go.AddComponent<UIManagebleElement>();
        element.type = UIElementType.Button;
        element.uiType = type.Value;
        return go;
    }

    // A kit or drink button: the count, or the video offer when none are left.
    static T PlayerItemButton<T>(string name, GameObject parent) where T : MonoBehaviour
    {
        // The item button gets no click listener here. Its Amount child holds an Image and a Text,
        // and its Ads child starts inactive. Both images are passed to T through PlayerSet with
        // _addOnAdsAmount 3, so T must declare those fields in its own type or a base type, or
        // PlayerSet throws.
        GameObject go = MenuNode(name, parent, true);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        GameObject amount = MenuNode("Amount", go, true);
        Image amountImage = amount.AddComponent<Image>();
        MenuNode("Text", amount, true).AddComponent<Text>();
        GameObject ads = MenuNode("Ads", go, true);
        Image adsImage = ads.AddComponent<Image>();
        ads.SetActive(false);
        T item = go.AddComponent<T>();
        PlayerSet(item, "_amountImage", amountImage);
        PlayerSet(item, "_adsImage", adsImage);
        PlayerSet(item, "_addOnAdsAmount", 3);
        // GetField given only a name finds public fields alone, so EnableRewardVideo must be
        // public on T or a base; if it is not found, the null FieldInfo makes SetValue throw.
        typeof(T).GetField("EnableRewardVideo").SetValue(item, true);
        return item;
    }

    // A car: body collider and renderer, seats (with a seat, door and enter point when seated), the adapter, life.
    static GameObject PlayerCar(string name, Vector3 position, bool seated)
    {
        // The car is built inactive and woken at the end. Its box collider, centre 0.75 and size 2
        // by 1.5 by 4, spans y 0 to 1.5, and the Body child is placed and scaled to that same box.
        GameObject car = new GameObject(name);
        car.SetActive(false);
        car.transform.position = position;
        car.AddComponent<Rigidbody>().mass = 1000;
        BoxCollider body = car.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 0.75f, 0);
        body.size = new Vector3(2, 1.5f, 4);
        car.AddComponent<CarLife>().destroyGOAfterDeath = false;
        car.AddComponent<GTAVehicleAdapter>();
        car.AddComponent<RCC_CarControllerV3>();
        GameObject mesh = PlayerChild("Body", car);
        mesh.transform.localPosition = new Vector3(0, 0.75f, 0);
        mesh.transform.localScale = new Vector3(2, 1.5f, 4);
        mesh.AddComponent<MeshRenderer>();
        GameObject seats = PlayerChild("Seats", car);
        CarSeatsSystem seatsSystem = seats.AddComponent<CarSeatsSystem>();
        if (seated)
        {
            GameObject seat = PlayerChild("DriverSeat", seats);
            seat.transform.localPosition = new Vector3(-0.4f, 0.4f, 0.2f);
            GameObject enter = PlayerChild("DriverEnterPoint", seats);
            enter.transform.localPosition = new Vector3(-1.6f, 0, 0.2f);
            GameObject door = PlayerChild("DriverDoor", seats);
            door.transform.localPosition = new Vector3(-1f, 0.8f, 0.2f);
            // The three non-public CarSeatsSystem fields are written before the car wakes; with
            // seated false they stay unset.
            PlayerSet(seatsSystem, "_driverSeatPlace", seat.transform);
            PlayerSet(seatsSystem, "_driverEnterPoint", enter.transform);
            PlayerSet(seatsSystem, "_driverDoor", door.AddComponent<CarInteractiveDoor>());
        }
        car.SetActive(true);
        return car;
    }

    /// <summary>
    /// Props are created active, so their Rigidbody simulation starts at once. The default 1 by 1
    /// by 1 box centred at 0.5 spans y 0 to 1 above the origin, and callers add joints or pick-up
    /// components afterwards.
    /// </summary>
    static GameObject PlayerProp(string name, Vector3 position, float mass)
    {
        GameObject prop = new GameObject(name);
        prop.transform.position = position;
        Rigidbody body = prop.AddComponent<Rigidbody>();
        body.mass = mass;
        body.drag = 1;
        prop.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        return prop;
    }

    /// <summary>
    /// Walks from the target's own type up through its base types until a field of that name is
    /// found, because GetField on a derived type does not return private fields declared in a base
    /// class. If nothing is found, f stays null and SetValue throws a NullReferenceException.
    /// SetValue also throws when the value cannot be assigned to the field's type, since it does no
    /// numeric conversion.
    /// </summary>
    static void PlayerSet(object target, string field, object value)
    {
        System.Reflection.FieldInfo f = null;
        for (System.Type t = target.GetType(); f == null && t != null; t = t.BaseType)
            f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
        f.SetValue(target, value);
    }
}
