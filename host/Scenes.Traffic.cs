// Scene part: Level1's nav mesh, spawners, AI traffic, tutorials and hints.
// The district lies north of the player: a road along x (z 76..90, area 3) between two sidewalks (area 0);
// the VIP's ground "Terrain" lies south-east, the training ground of the tutorial quest south-west.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

public static partial class Scenes
{
    static void Level1Traffic()
    {
        // The district's three bands span x -90..90. The south sidewalk is at z 70..76 and the
        // north one at z 90..96, both in area 0; the road between them is at z 76..90, in area 3.
        Engine.AddNavMeshRect(new Vector3(-90, 0, 70), new Vector3(90, 0, 76), 0);
        Engine.AddNavMeshRect(new Vector3(-90, 0, 76), new Vector3(90, 0, 90), 3);
        Engine.AddNavMeshRect(new Vector3(-90, 0, 90), new Vector3(90, 0, 96), 0);
        // The Terrain square, x 30..80 by z -80..-30, is the same square the box collider below
        // covers, centred at 55, -55 with size 50.
        Engine.AddNavMeshRect(new Vector3(30, 0, -80), new Vector3(80, 0, -30), 0);

        // Spawners: pedestrians on the sidewalks, parked cars at the road side, none in the blocked area.
        GameObject blocked = new GameObject("AreaBlockedForSpawn");
        // The box stands on the road's south edge, z 76, where the south sidewalk meets area 3.
        blocked.transform.position = new Vector3(0, 0, 76);
        blocked.transform.localScale = new Vector3(30, 4, 8);
        blocked.AddComponent<AreaBlockedForSpawn>();
        // Each generator has a single prefab: pedestrians from Traffic/Pedestrian, the same prefab
        // TrafficNpc uses for the hand-placed characters, and cars from Traffic/Car, as in
        // TrafficCar.
        Generator walkers = new GameObject("PedestrianGenerator").AddComponent<Generator>();
        walkers.prefabs = new[] { Resources.Load<Transform>("Traffic/Pedestrian") };
        walkers.limit = 4;
        walkers.spawnDistance = 100;
        walkers.enableOnStart = true;
        // Read as a nav mesh area mask, 1 is bit 0 alone, which is the sidewalks' area 0 and not
        // the road's area 3.
        PlayerSet(walkers, "_areaMask", 1);
        EmptyCarsGenerator cars = new GameObject("EmptyCarsGenerator").AddComponent<EmptyCarsGenerator>();
        cars.prefabs = new[] { Resources.Load<Transform>("Traffic/Car") };
        cars.limit = 2;
        cars.spawnDistance = 85;
        cars.enableOnStart = true;
        PlayerSet(cars, "_distFromAreaEdge", -4f);

        // Walking NPCs, a criminal beside a parked car, a driver on the eastbound lane.
        TrafficNpc("Walker1", new Vector3(5, 0, 73), CharacterFraction.StandartNPC);
        TrafficNpc("Walker2", new Vector3(-15, 0, 93), CharacterFraction.StandartNPC);
        // The criminal stands on the south sidewalk beside ParkedTrafficCar, at x 15 and x 20.
        TrafficNpc("Criminal", new Vector3(15, 0, 73), CharacterFraction.Enemy);
        // A yaw of 90 turns the car's forward axis from +z to +x, so it lies along the road.
        TrafficCar("ParkedTrafficCar", new Vector3(20, 0, 72), 90);
        GameObject drivingCar = TrafficCar("TrafficCar", new Vector3(-60, 0, 80), 90);
        // The driver is spawned at the car's own position and then seated with SitInCar. The
        // chained GetComponent relies on the pedestrian prefab carrying GTAThirdPersonCharacter,
        // as TrafficNpc does too.
        TrafficNpc("Driver", drivingCar.transform.position, CharacterFraction.StandartNPC)
            .GetComponent<GTAThirdPersonCharacter>().SitInCar(drivingCar.transform, true);

        // A character that walks to its target on the nav mesh.
        GameObject jogger = TrafficNpc("Jogger", new Vector3(-50, 0, 93), CharacterFraction.StandartNPC);
        // DestroyImmediate is used rather than Destroy, so the AICharacter is gone before its
        // Start could run and pick a behaviour; only AICharacterControl steers the jogger.
        Object.DestroyImmediate(jogger.GetComponent<AICharacter>());
        // The goal is a bare object. The next line sets its position 20 units east on the north
        // sidewalk, from x -50 to x -30 at z 93.
        jogger.AddComponent<AICharacterControl>().target = new GameObject("JoggerGoal").transform;
        jogger.GetComponent<AICharacterControl>().target.position = new Vector3(-30, 0, 93);

        // The VIP and its defenders on the ground named Terrain.
        GameObject terrain = new GameObject("Terrain");
        // The box is 1 high and centred at y -0.48, so its top lies at y 0.02, just above the
        // height the VIP is placed at.
        terrain.transform.position = new Vector3(55, -0.48f, -55);
        terrain.AddComponent<BoxCollider>().size = new Vector3(50, 1, 50);
        GameObject vip = Object.Instantiate(Resources.Load<GameObject>("Traffic/VIP"), new Vector3(55, 0, -55), Quaternion.identity);
        vip.name = "VIP";

        // Short tutorials: the controller, its settings (one per ShortTutorialType) and the activators.
        GameObject firstExperience = new GameObject("FirstExpirience");
        // The object stays inactive while its components are added, so none of them runs Awake or
        // OnEnable before its fields are filled; the SetActive(true) at the end wakes them
        // together.
        firstExperience.SetActive(false);
        FirstExpirienceController controller = firstExperience.AddComponent<FirstExpirienceController>();
        string[] tutorials = { "EnterCarTutorial", "RideCarTutorial", "TakeGunTutorial", "ShootTutorial", "GetQuestTutorial" };
        // Each settings entry takes its name's index as its ShortTutorialType, so the tutorials
        // array must follow the enum's order: EnterCarTutorial gets value 0 and GetQuestTutorial
        // gets value 4.
        controller._shortTutorialSettings = tutorials.Select((n, i) => new FirstExpirienceController.ShortTutorialSettings { type = (ShortTutorialType)i, name = n }).ToArray();
        // The same names load the ShortTutorial assets, for example ShortTutorials/ShootTutorial,
        // which keeps _tutorials in the same order as the settings.
        PlayerSet(controller, "_tutorials", tutorials.Select(n => Resources.Load<ShortTutorial>("ShortTutorials/" + n)).ToList());
        PlayerSet(firstExperience.AddComponent<EnterCarShortTutorial>(), "_tutorialType", ShortTutorialType.enterCar);
        PlayerSet(firstExperience.AddComponent<RideCarShortTutorialActivator>(), "_tutorialType", ShortTutorialType.rideCar);
        PlayerSet(firstExperience.AddComponent<TakeGunShortTutorialActivator>(), "_tutorialType", ShortTutorialType.takeGun);
        ShootShortTutorialActivator shoot = firstExperience.AddComponent<ShootShortTutorialActivator>();
        PlayerSet(shoot, "_tutorialType", ShortTutorialType.shoot);
        PlayerSet(shoot, "delay", 2f);
        PlayerSet(firstExperience.AddComponent<GetQuestShortTutorialActivator>(), "_tutorialType", ShortTutorialType.getQuest);
        firstExperience.SetActive(true);

        // The tutorial quest: its message line, and stages that begin when the player reaches the training ground.
        GameObject tutorialCanvas = new GameObject("TutorialUI", typeof(RectTransform), typeof(Canvas));
        GameObject message = new GameObject("Message", typeof(RectTransform));
        // Passing false keeps the child's local values instead of its world position.
        message.transform.SetParent(tutorialCanvas.transform, false);
        PlayerSet(tutorialCanvas.AddComponent<TutorialUI>(), "_message", message.AddComponent<Text>());
        GameObject quest = new GameObject("TutorialQuest");
        // The quest stays inactive, like the stages under it, so TutorialQuest wakes only after
        // every stage is attached, in creation order from Start to Finish.
        quest.SetActive(false);
        quest.AddComponent<TutorialQuest>();
        // Only the first and last stages get a point, and so a trigger; the others pass null and
        // get no collider.
        TrafficStage(quest, "Start", TutorialQuest.TutorialStageType.other, "Walk to the training ground", new Vector3(-20, 0, -60));
        TrafficStage(quest, "Look", TutorialQuest.TutorialStageType.lookAround, "Swipe to look around", null);
        TrafficStage(quest, "Walk", TutorialQuest.TutorialStageType.walkAround, "Use the joystick to walk", null);
        // TakeGun and Shoot both give the pistol; every other stage gets an empty weapons array.
        TrafficStage(quest, "TakeGun", TutorialQuest.TutorialStageType.takeGun, "Switch weapons to take the pistol", null, Weapon.WeaponID.pistol);
        TrafficStage(quest, "Shoot", TutorialQuest.TutorialStageType.shoot, "Shoot five times", null, Weapon.WeaponID.pistol);
        TrafficStage(quest, "Jump", TutorialQuest.TutorialStageType.jump, "Jump three times", null);
        TrafficStage(quest, "Finish", TutorialQuest.TutorialStageType.other, "Run to the marker", new Vector3(-30, 0, -65));
        quest.SetActive(true);

        // The hints, with the panels they light up.
        GameObject hints = new GameObject("Hints", typeof(RectTransform), typeof(Canvas));
        // Each hint gets its own child object under the Hints canvas, with an Image as its panel.
        TrafficHint<HintStamina>(hints, "HintStamina");
        TrafficHint<HintWeapons>(hints, "HintWeapons");

        // The waypoint tool with its meshes: a road of four quads; a sidewalk whose short quads get pedestrian points, long ones car places.
        GameObject placer = new GameObject("WaypointPlacer");
        // The placer stays inactive until the tool's fields and all three containers are set.
        placer.SetActive(false);
        GameObject roads = new GameObject("RoadsMesh");
        roads.transform.SetParent(placer.transform);
        // The road is four 20-unit quads from x -100 to x -20, at z 120 to z 134.
        roads.AddComponent<MeshFilter>().sharedMesh = TrafficStrip(new Vector3(-100, 0, 120), new float[] { 20, 20, 20, 20 }, 14);
        GameObject sidewalks = new GameObject("SidewalksMesh");
        sidewalks.transform.SetParent(placer.transform);
        // The sidewalk runs quads of 20, 30, 20 and 30 units from x -100 to x 0, at z 134 to z
        // 140, along the road strip's north edge.
        sidewalks.AddComponent<MeshFilter>().sharedMesh = TrafficStrip(new Vector3(-100, 0, 134), new float[] { 20, 30, 20, 30 }, 6);
        WaypointPlacer tool = placer.AddComponent<WaypointPlacer>();
        PlayerSet(tool, "_roads", roads);
        PlayerSet(tool, "_sideWalks", sidewalks);
        PlayerSet(tool, "_trafficWayPointPrefab", Resources.Load<GameObject>("Traffic/TrafficWayPoint"));
        PlayerSet(tool, "_carSpawnPlacePrefab", Resources.Load<GameObject>("Traffic/CarSpawnPlace"));
        PlayerSet(tool, "_footpassangerSpawnPlacePrefab", Resources.Load<GameObject>("Traffic/FootpassangerSpawnPoint"));
        foreach (string container in new[] { "Waypoints", "CarPlaces", "FootpassangerPoints" })
        {
            GameObject go = new GameObject(container);
            go.transform.SetParent(placer.transform);
            // The container's name picks its field: Waypoints, then CarPlaces, and anything else
            // goes to the footpassanger points field.
            PlayerSet(tool, container == "Waypoints" ? "_waypointsContainer" : container == "CarPlaces" ? "_carPlacesContainer" : "_footpassangerSpawnPointsContainer", go);
        }
        // It is added after WaypointPlacer, so Run finds the placer's context-menu commands on the
        // same object.
        placer.AddComponent<TrafficContextMenu>();
        placer.SetActive(true);
    }

    static GameObject TrafficNpc(string name, Vector3 position, CharacterFraction fraction)
    {
        // Every hand-placed character is a copy of the pedestrian prefab; only its name and
        // fraction differ.
        GameObject npc = Object.Instantiate(Resources.Load<GameObject>("Traffic/Pedestrian"), position, Quaternion.identity);
        npc.name = name;
        // AICharacter picks its behaviour again in Start, by this fraction.
        npc.GetComponent<GTAThirdPersonCharacter>().characterFraction = fraction;
        // DestroyImmediate removes IsCameraFarAwayThenDestroyNPC at once, so these characters
        // start without it.
        Object.DestroyImmediate(npc.GetComponent<IsCameraFarAwayThenDestroyNPC>());
        return npc;
    }

    static GameObject TrafficCar(string name, Vector3 position, float yaw)
    {
        GameObject car = Object.Instantiate(Resources.Load<GameObject>("Traffic/Car"), position, Quaternion.Euler(0, yaw, 0));
        car.name = name;
        return car;
    }

    /// <summary>
    /// Adds one inactive quest stage as the next child of quest, so stages keep the order of the
    /// calls.
    /// </summary>
    static void TrafficStage(GameObject quest, string name, TutorialQuest.TutorialStageType type, string message, Vector3? point, params Weapon.WeaponID[] weapons)
    {
        GameObject stage = new GameObject(name);
        stage.SetActive(false);
        stage.transform.SetParent(quest.transform);
        // A point gives the stage a trigger sphere of radius 2 at that spot; null leaves the stage
        // without a collider.
        if (point != null)
        {
            stage.transform.position = point.Value;
            SphereCollider trigger = stage.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 2;
        }
        TutorialPoint tutorialPoint = stage.AddComponent<TutorialPoint>();
        PlayerSet(tutorialPoint, "_tutorialStageType", type);
        PlayerSet(tutorialPoint, "_message", message);
        // When no weapons are passed, params yields an empty array rather than null.
        PlayerSet(tutorialPoint, "_givenWeapon", weapons);
        PlayerSet(tutorialPoint, "_canPickUpObjects", true);
        // Only the shoot stage flashes a UI element, the hit button.
        if (type == TutorialQuest.TutorialStageType.shoot)
            PlayerSet(tutorialPoint, "_flashingUI", new[] { UIElement.hitButton });
    }

    static void TrafficHint<T>(GameObject parent, string name) where T : Hint
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // The object stays inactive so the hint's Awake and OnEnable run only after imagePanel is
        // set.
        go.SetActive(false);
        go.transform.SetParent(parent.transform, false);
        T hint = go.AddComponent<T>();
        hint.imagePanel = go.AddComponent<Image>();
        go.SetActive(true);
    }

    // A strip of quads along x (lengths given), width along z, each quad split in two triangles.
    static Mesh TrafficStrip(Vector3 start, float[] lengths, float width)
    {
        // There is one pair of vertices per quad edge: four lengths give five edges, 10 vertices
        // and 24 triangle indices.
        var vertices = new Vector3[(lengths.Length + 1) * 2];
        var triangles = new int[lengths.Length * 6];
        float x = 0;
        for (int i = 0; i <= lengths.Length; i++)
        {
            // Even indices lie on the start side at start's z; odd indices lie width further along
            // z.
            vertices[i * 2] = start + new Vector3(x, 0, 0);
            vertices[i * 2 + 1] = start + new Vector3(x, 0, width);
            // The last edge has no length after it, and this guard keeps lengths[i] in range.
            if (i < lengths.Length)
                x += lengths[i];
        }
        for (int i = 0; i < lengths.Length; i++)
        {
            int a = i * 2;
            // Quad i has a and a+1 on its near edge and a+2 and a+3 on its far edge; for i = 0 the
            // triangles are 0, 1, 3 and 0, 3, 2.
            new[] { a, a + 1, a + 3, a, a + 3, a + 2 }.CopyTo(triangles, i * 6);
        }
        // vertices is assigned before triangles because Unity checks triangle indices against the
        // vertices already set.
        return new Mesh { vertices = vertices, triangles = triangles };
    }
}

// The editor's context menu: runs a [ContextMenu] command of the object's components, as the inspector does.
public class TrafficContextMenu : MonoBehaviour
{
    /// <summary>
    /// Goes through each MonoBehaviour on this object and invokes, with no arguments, every
    /// instance method whose ContextMenu item equals command exactly. If several methods match, all
    /// of them run; if none matches, nothing happens.
    /// </summary>
    public void Run(string command)
    {
        foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.GetCustomAttributes(typeof(ContextMenu), true).Any(a => ((ContextMenu)a).menuItem == command))
                    m.Invoke(mb, null);
    }
}
