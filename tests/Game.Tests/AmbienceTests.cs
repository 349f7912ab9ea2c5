using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class AmbienceTests : World
{
    static Transform At(string path)
    {
        string[] parts = path.Split(new[] { '/' }, 2);
        Transform root = GameObject.Find(parts[0]).transform;
        return parts.Length == 1 ? root : root.Find(parts[1]);
    }

    // The first-time short tutorials freeze time; these tests take the level without them.
    static void LoadLevel1()
    {
        ReturningPlayer();
        Load("Level1");
    }

    static void Click(string path) { Assert.True(Engine.Click(At(path).gameObject)); Frames(1); }

    static GameObject Tree(float x, float z)
    {
        return Resources.FindObjectsOfTypeAll<MeshRenderer>().Select(r => r.gameObject).Single(g => g.name == "Tree" && g.transform.position == new Vector3(x, 0, z));
    }

    [Fact]
    public void TreesFarFromTheCameraAreHidden()
    {
        LoadLevel1();
        Frames(60);
        Assert.True(Tree(20, 30).activeInHierarchy);
        Assert.False(Tree(450, 450).activeInHierarchy);

        // The camera rig follows the player.
        At("Player").position = new Vector3(480, 0, 480);
        Frames(60);
        Assert.False(Tree(20, 30).activeInHierarchy);
        Assert.True(Tree(450, 450).activeInHierarchy);
    }

    [Fact]
    public void LightsFlickerAndMaterialsScroll()
    {
        LoadLevel1();
        Light light = At("StreetLamp").GetComponent<Light>();
        var seen = new System.Collections.Generic.HashSet<float>();
        for (int i = 0; i < 10; i++)
        {
            Frames(1);
            Assert.InRange(light.intensity, 0.5f, 1f);
            seen.Add(light.intensity);
        }
        Assert.True(seen.Count > 1);

        // 0.02 per physics step, back to 0 once past 1.
        Material arrow = At("QuestArrows").GetComponent<MaterialMove>().arrow;
        Assert.InRange(arrow.mainTextureOffset.y, 0.3f, 0.4f);
        Assert.All(At("QuestArrows").GetComponentsInChildren<MeshRenderer>(), r => Assert.Same(arrow, r.sharedMaterial));
        Material road = At("RoadMarks").GetComponent<Renderer>().material;
        Assert.Equal(arrow.mainTextureOffset, road.mainTextureOffset);
        Frames(25);
        Assert.InRange(road.mainTextureOffset.y, 0.01f, 0.2f);
        Assert.Equal(arrow.mainTextureOffset, road.mainTextureOffset);
    }

    [Fact]
    public void ScreenShapeFitsTheMenu()
    {
        Load("Menu");
        Assert.True(At("ScreenFitUI/Orientation/HorizontalPanel").gameObject.activeSelf);
        Assert.False(At("ScreenFitUI/Orientation/VerticalPanel").gameObject.activeSelf);
        var fitter = At("ScreenFitUI/BackgroundImage").GetComponent<AspectRatioFitter>();
        Assert.Equal(AspectRatioFitter.AspectMode.EnvelopeParent, fitter.aspectMode);
        Assert.Equal(2f, fitter.aspectRatio);
        // A 10.24 x 7.68 sprite covers a 17.78 x 10 view.
        Assert.Equal(1280f / 720f * 10f / 10.24f, At("BackgroundSprite").localScale.x, 3);
        Assert.Equal(At("BackgroundSprite").localScale.x, At("BackgroundSprite").localScale.y);

        // The credits wait 0.5 s, then run from the top to the bottom in 1000 / 200 / 0.5 = 10 s, paused or not, and start over.
        ScrollRect credits = At("ScreenFitUI/Credits").GetComponent<ScrollRect>();
        Frames(44);
        Assert.InRange(credits.verticalNormalizedPosition, 0.89f, 0.91f);
        Time.timeScale = 0;
        Frames(30);
        Assert.InRange(credits.verticalNormalizedPosition, 0.79f, 0.81f);
        Frames(240);
        Assert.InRange(credits.verticalNormalizedPosition, 0f, 0.01f);
        Frames(31);
        Assert.InRange(credits.verticalNormalizedPosition, 0.89f, 0.91f);
    }

    [Fact]
    public void PortraitScreenAndStretchedSprite()
    {
        Load("Menu");
        At("BackgroundSprite").GetComponent<AutoStretchSprite>().KeepAspectRatio = false;
        try
        {
            Screen.width = 720;
            Screen.height = 1280;
            Frames(1);
            Assert.False(At("ScreenFitUI/Orientation/HorizontalPanel").gameObject.activeSelf);
            Assert.True(At("ScreenFitUI/Orientation/VerticalPanel").gameObject.activeSelf);
            Assert.Equal(0.1f, At("ScreenFitUI/BackgroundImage").GetComponent<AspectRatioFitter>().aspectRatio);
            Vector3 scale = At("BackgroundSprite").localScale;
            Assert.Equal(720f / 1280f * 10f / 10.24f, scale.x, 3);
            Assert.Equal(10f / 7.68f, scale.y, 3);
        }
        finally { Screen.width = 1280; Screen.height = 720; }
    }

    [Fact]
    public void ScrollingBackgroundRecyclesItsParts()
    {
        Load("Menu");
        Transform part0 = At("ScrollingBackground/Part0"), part1 = At("ScrollingBackground/Part1"), part2 = At("ScrollingBackground/Part2");
        float width = part1.position.x - part0.position.x;
        Assert.Equal(part2.position.x - part1.position.x, width, 3);
        // 6 units/s to the left: the first part, as wide as the 17.78-wide back camera view, has wholly left it after 2.95 s.
        Frames(85);
        Assert.True(part0.position.x < part1.position.x);
        Frames(5);
        Assert.Equal(part2.position.x + width, part0.position.x, 3);
        Assert.Equal(part1.position.x + width, part2.position.x, 3);
    }

    [Fact]
    public void BackslashSavesAScreenshot()
    {
        Load("Level1");
        Engine.PressKey(KeyCode.Backslash);
        Frames(1);
        Engine.PressKey(KeyCode.Backslash);
        Frames(1);
        Assert.True(File.Exists(Path.Combine(DataDir, "Screenshot_0.png")));
        Assert.True(File.Exists(Path.Combine(DataDir, "Screenshot_1.png")));
    }

    [Fact]
    public void PauseHelpersDoWhatTheySay()
    {
        LoadLevel1();
        Click("AmbienceUI/OpenPause");
        Time.timeScale = 1;
        Frames(1);
        Assert.Equal(0f, Time.timeScale);
        Click("AmbienceUI/PauseWindow/Close");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AppInfo.Instance.Pause);

        AppInfo.Instance.Pause = true;
        Click("AmbienceUI/OpenHint");
        Assert.Equal(1f, Time.timeScale);
        Frames(60);
        Assert.Equal(1f, Time.timeScale);
        Frames(2);
        Assert.Equal(0f, Time.timeScale);
        Click("AmbienceUI/HintWindow/Close");
        Assert.Equal(1f, Time.timeScale);

        Click("AmbienceUI/ShowNotice");
        Frames(148);
        Assert.True(At("AmbienceUI/Notice").gameObject.activeSelf);
        Frames(3);
        Assert.False(At("AmbienceUI/Notice").gameObject.activeSelf);

        Camera main = Camera.main;
        Click("AmbienceUI/OpenCutscene");
        Assert.False(main.enabled);
        Assert.False(main.GetComponentInParent<CameraFollowChar>().enabled);
        Assert.Same(At("CutsceneView").GetComponent<Camera>(), Camera.main);
        Click("AmbienceUI/CloseCutscene");
        Assert.True(main.enabled);
        Assert.True(main.GetComponentInParent<CameraFollowChar>().enabled);

        Collider barrier = At("Barrier").GetComponent<Collider>();
        barrier.enabled = false;
        Frames(1);
        Assert.True(barrier.enabled);
    }

    [Fact]
    public void NoticeHidesAgainEachTimeItIsShown()
    {
        LoadLevel1();
        for (int i = 0; i < 2; i++)
        {
            Click("AmbienceUI/ShowNotice");
            Assert.True(At("AmbienceUI/Notice").gameObject.activeSelf);
            Frames(152);
            Assert.False(At("AmbienceUI/Notice").gameObject.activeSelf);
        }
        // Hidden early by something else, it counts afresh from its next showing.
        Click("AmbienceUI/ShowNotice");
        Frames(60);
        At("AmbienceUI/Notice").gameObject.SetActive(false);
        Click("AmbienceUI/ShowNotice");
        Frames(120);
        Assert.True(At("AmbienceUI/Notice").gameObject.activeSelf);
    }

    [Fact]
    public void TestNavMeshDrawsTheRoadPathEveryThreeSeconds()
    {
        LoadLevel1();
        Transform nav = At("TestNavMesh");
        Transform[] first = nav.Cast<Transform>().ToArray();
        Assert.True(first.Length > 2);
        NavMeshHit hit;
        Assert.All(first, t => Assert.True(NavMesh.SamplePosition(t.position, out hit, 0.1f, 8)));
        Assert.True(Vector3.Distance(first[0].position, At("NavTestCar").position) < 10);
        Assert.True(Vector3.Distance(first.Last().position, At("NavTestTarget").position) < 10);

        At("NavTestTarget").position = new Vector3(0, 0, 80);
        Frames(91);
        Transform[] second = nav.Cast<Transform>().ToArray();
        Assert.All(first, t => Assert.True(t == null));
        Assert.True(Vector3.Distance(second.Last().position, new Vector3(0, 0, 80)) < 10);
    }
}
