// Scene part: Level1's ambience, screen fitting and small tools.
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Level1Ambience()
    {
        // Trees spread over the city, grouped in blocks by TreesLod.
        var trees = new GameObject("Trees");
        // Five trees, from near the origin to more than 1500 units away, go under one root;
        // TreesLod is added last, once its children exist.
        foreach (Vector3 p in new[] { new Vector3(20, 0, 30), new Vector3(-60, 0, 120), new Vector3(450, 0, 450), new Vector3(-900, 0, 300), new Vector3(1200, 0, -1100) })
            AmbienceChild(trees.transform, "Tree", p).AddComponent<MeshRenderer>();
        trees.AddComponent<TreesLod>();

        var lamp = new GameObject("StreetLamp");
        lamp.transform.position = new Vector3(15, 5, 10);
        lamp.AddComponent<Light>();
        lamp.AddComponent<LightFlicker>();

        // The quest arrows share one material that MaterialMove scrolls; the road marks scroll their own.
        var arrows = new GameObject("QuestArrows");
        Material arrow = null;
        for (int i = 0; i < 2; i++)
        {
            var r = AmbienceChild(arrows.transform, "Arrow", new Vector3(5 * i, 0.1f, 40)).AddComponent<MeshRenderer>();
            // The first renderer's material property gives it its own material instance, renamed
            // "Arrow"; the second renderer takes that same instance as its shared material, and
            // MaterialMove is given it too.
            if (arrow == null) { arrow = r.material; arrow.name = "Arrow"; }
            else r.sharedMaterial = arrow;
        }
        arrows.AddComponent<MaterialMove>().arrow = arrow;
        var marks = new GameObject("RoadMarks");
        marks.AddComponent<MeshRenderer>();
        marks.AddComponent<MoveYhisMaterial>();

        new GameObject("ScreenshotTool").AddComponent<TakeScreenshot>();

        var barrier = new GameObject("Barrier");
        barrier.transform.position = new Vector3(-40, 1, -40);
        barrier.AddComponent<BoxCollider>();
        barrier.AddComponent<ColliderEnablerKostil>();

        // Windows that pause the game, a hint that lets it run briefly, a notice that hides itself; a cutscene camera that stands in for the follow camera.
        var ui = new GameObject("AmbienceUI", typeof(RectTransform), typeof(Canvas)).transform;
        // The pause window gets only a Close button; the hint's Close also clears the pause.
        GameObject pause = AmbienceWindow(ui, "PauseWindow", typeof(SetPause));
        AmbienceButton(pause.transform, "Close", () => pause.SetActive(false));
        GameObject hint = AmbienceWindow(ui, "HintWindow", typeof(ShortUnpausePauseDH));
        // unpauseTime is private, so it is set by reflection to 2 seconds, which is 60 host
        // frames; if the field is renamed, GetField returns null and this line throws while the
        // scene is being built.
        typeof(ShortUnpausePauseDH).GetField("unpauseTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(hint.GetComponent<ShortUnpausePauseDH>(), 2f);
        AmbienceButton(hint.transform, "Close", () => { AppInfo.Instance.Pause = false; hint.SetActive(false); });
        GameObject notice = AmbienceWindow(ui, "Notice", typeof(DisableAfterTime));
        // The cutscene camera carries the MainCamera tag but stays inactive until OpenCutscene is
        // clicked.
        var cutscene = new GameObject("CutsceneView") { tag = "MainCamera" };
        cutscene.SetActive(false);
        cutscene.transform.position = new Vector3(0, 30, -60);
        cutscene.AddComponent<Camera>();
        cutscene.AddComponent<DisableObjectsPermanently>();
        // These buttons sit directly on the canvas root, so a path such as "AmbienceUI/OpenPause"
        // clicks them.
        AmbienceButton(ui, "OpenPause", () => pause.SetActive(true));
        AmbienceButton(ui, "OpenHint", () => hint.SetActive(true));
        AmbienceButton(ui, "ShowNotice", () => notice.SetActive(true));
        AmbienceButton(ui, "OpenCutscene", () => cutscene.SetActive(true));
        AmbienceButton(ui, "CloseCutscene", () => cutscene.SetActive(false));

        // The road path debug view, from a test car to a target along the road (nav mesh area 3, from Level1Traffic; registered here if missing).
        var car = new GameObject("NavTestCar").transform;
        car.position = new Vector3(-85, 0, 80);
        car.rotation = Quaternion.Euler(0, 90, 0);
        var target = new GameObject("NavTestTarget").transform;
        target.position = new Vector3(85, 0, 80);
        NavMeshHit hit;
        // Mask 8 is bit 3, area 3; each end is looked for within 1 unit, and if either is missing,
        // a strip from x -90 to 90 and z 76 to 90 covers both (-85, 0, 80) and (85, 0, 80).
        if (!NavMesh.SamplePosition(car.position, out hit, 1, 8) || !NavMesh.SamplePosition(target.position, out hit, 1, 8))
            Engine.AddNavMeshRect(new Vector3(-90, 0, 76), new Vector3(90, 0, 90), 3);
        var nav = new GameObject("TestNavMesh").AddComponent<TestNavMesh>();
        nav._car = car;
        nav._targetPos = target;
    }

    static void MenuAmbience()
    {
        // A background sprite covering the camera view.
        var sprite = new GameObject("BackgroundSprite");
        sprite.transform.position = new Vector3(0, 0, 10);
        // The sprite is a blank 1024×768 texture with a centred pivot.
        sprite.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(1024, 768), new Rect(0, 0, 1024, 768), new Vector2(0.5f, 0.5f));
        sprite.AddComponent<AutoStretchSprite>();

        // Screen-shaped UI: a background image, panels per orientation, credits scrolling in a loop.
        var ui = new GameObject("ScreenFitUI", typeof(RectTransform), typeof(Canvas)).transform;
        AmbienceUI(ui, "BackgroundImage").AddComponent<AutoStretchImage>();
        GameObject orientation = AmbienceUI(ui, "Orientation");
        var align = orientation.AddComponent<OrientationAlignment>();
        align.horizontalPanel = AmbienceUI(orientation.transform, "HorizontalPanel");
        align.verticalPanel = AmbienceUI(orientation.transform, "VerticalPanel");
        GameObject credits = AmbienceUI(ui, "Credits");
        ((RectTransform)credits.transform).sizeDelta = new Vector2(400, 200);
        var content = (RectTransform)AmbienceUI(credits.transform, "Content").transform;
        // The content is 1000 high inside a 200-high view, which leaves 800 units to scroll.
        content.sizeDelta = new Vector2(400, 1000);
        credits.AddComponent<ScrollRect>().content = content;
        credits.AddComponent<AutoScrollRect>().scrollSpeed = 0.5f;

        // The 2D parallax: a runner whose speed scrolls a looping row of background parts past the back camera.
        var back = new GameObject("BackCamera").AddComponent<Camera>();
        back.orthographic = true;
        back.transform.position = new Vector3(0, 0, -10);
        var runner = new GameObject("Runner") { tag = "Player" };
        // The runner's fixed velocity of (6, 0) is the speed the parallax follows.
        runner.AddComponent<Rigidbody2D>().velocity = new Vector2(6, 0);
        var row = new GameObject("ScrollingBackground");
        for (int i = 0; i < 3; i++)
        {
            // All three parts start at the origin under the row; ScrollingScript is added after
            // them with a leftward direction and looping on.
            GameObject part = AmbienceChild(row.transform, "Part" + i, Vector3.zero);
            part.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(400, 300), new Rect(0, 0, 400, 300), new Vector2(0.5f, 0.5f));
            part.AddComponent<MSprite>();
        }
        var scrolling = row.AddComponent<ScrollingScript>();
        scrolling.direction = new Vector2(-1, 0);
        scrolling.isLooping = true;
    }

    static GameObject AmbienceChild(Transform parent, string name, Vector3 position)
    {
        var go = new GameObject(name);
        // SetParent keeps world placement and position is then set in world space, so the value
        // given is where the child ends up whatever its parent.
        go.transform.SetParent(parent);
        go.transform.position = position;
        return go;
    }

    static GameObject AmbienceUI(Transform parent, string name, params System.Type[] components)
    {
        // Every UI node gets an Image along with its RectTransform; the extra component types are
        // added after parenting.
        var go = new GameObject(name, typeof(RectTransform), typeof(Image));
        go.transform.SetParent(parent);
        foreach (System.Type t in components) go.AddComponent(t);
        return go;
    }

    // A window that starts hidden; its behaviour wakes when it is shown.
    static GameObject AmbienceWindow(Transform parent, string name, System.Type behaviour)
    {
        GameObject go = AmbienceUI(parent, name);
        go.SetActive(false);
        go.AddComponent(behaviour);
        return go;
    }

    static void AmbienceButton(Transform parent, string name, UnityAction onClick)
    {
        AmbienceUI(parent, name, typeof(Button)).GetComponent<Button>().onClick.AddListener(onClick);
    }
}
