/*
 * Checks the scenery and helper behaviours of the Level1 and Menu scenes by loading a scene,
 * stepping frames and asserting on objects found by path through the World base class. Level1
 * tests call ReturningPlayer before Load so the tutorials do not freeze the game. The frame counts
 * here fit 30 frames a second: 90 frames make 3 s and about 150 make 5 s. Screen size is static
 * and shared between tests, so the test that turns the screen to portrait puts it back in a
 * finally block.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class AmbienceTests : World
{
    /// <summary>
    /// Fails the test if the click reaches no handler, then steps one frame so the handler's
    /// effects can be asserted.
    /// </summary>
    static void Click(string path) { Assert.True(Engine.Click(Go(path))); Frames(1); }

    static GameObject Tree(float x, float z)
    {
        // Resources.FindObjectsOfTypeAll also returns inactive objects, which GameObject.Find
        // skips, so a hidden tree can still be checked; Single throws unless exactly one tree
        // stands at that spot.
        return Resources.FindObjectsOfTypeAll<MeshRenderer>().Select(r => r.gameObject).Single(g => g.name == "Tree" && g.transform.position == new Vector3(x, 0, z));
    }

    [Fact]
    public void TreesFarFromTheCameraAreHidden()
    {
        ReturningPlayer();
        Load("Level1");
        Frames(60);
        // After 60 frames the tree near the start is shown and the one at (450, 450) is hidden.
        Assert.True(Tree(20, 30).activeInHierarchy);
        Assert.False(Tree(450, 450).activeInHierarchy);

        // The camera rig follows the player.
        Go("Player").transform.position = new Vector3(480, 0, 480);
        // With the player near (480, 480) the two trees trade places: the start tree is now the
        // far one.
        Frames(60);
        Assert.False(Tree(20, 30).activeInHierarchy);
        Assert.True(Tree(450, 450).activeInHierarchy);
    }

    [Fact]
    public void LightsFlickerAndMaterialsScroll()
    {
        ReturningPlayer();
        Load("Level1");
        Light light = Go("StreetLamp").GetComponent<Light>();
        // Collects every intensity seen over ten frames; each must stay within 0.5 to 1, and more
        // than one distinct value shows the light varies.
        var seen = new System.Collections.Generic.HashSet<float>();
        for (int i = 0; i < 10; i++)
        {
            Frames(1);
            Assert.InRange(light.intensity, 0.5f, 1f);
            seen.Add(light.intensity);
        }
        Assert.True(seen.Count > 1);

        // 0.02 per physics step, back to 0 once past 1.
        Material arrow = Go("QuestArrows").GetComponent<MaterialMove>().arrow;
        Assert.InRange(arrow.mainTextureOffset.y, 0.3f, 0.4f);
        // Every arrow mesh shares the one MaterialMove material, so moving that one offset moves
        // them all; the road's material is compared by its offset, not by identity.
        Assert.All(Go("QuestArrows").GetComponentsInChildren<MeshRenderer>(), r => Assert.Same(arrow, r.sharedMaterial));
        Material road = Go("RoadMarks").GetComponent<Renderer>().material;
        Assert.Equal(arrow.mainTextureOffset, road.mainTextureOffset);
        Frames(25);
        // Within these 25 frames the offset has passed 1 and restarted from 0, so it lands low,
        // and the road still matches the arrows.
        Assert.InRange(road.mainTextureOffset.y, 0.01f, 0.2f);
        Assert.Equal(arrow.mainTextureOffset, road.mainTextureOffset);
    }

    [Fact]
    public void ScreenShapeFitsTheMenu()
    {
        Load("Menu");
        // At the default 1280 x 720 screen the landscape panel is shown and the portrait one
        // hidden.
        Assert.True(Go("ScreenFitUI/Orientation/HorizontalPanel").activeSelf);
        Assert.False(Go("ScreenFitUI/Orientation/VerticalPanel").activeSelf);
        var fitter = Go("ScreenFitUI/BackgroundImage").GetComponent<AspectRatioFitter>();
        Assert.Equal(AspectRatioFitter.AspectMode.EnvelopeParent, fitter.aspectMode);
        Assert.Equal(2f, fitter.aspectRatio);
        // A 10.24 x 7.68 sprite covers a 17.78 x 10 view.
        Assert.Equal(1280f / 720f * 10f / 10.24f, Go("BackgroundSprite").transform.localScale.x, 3);
        // x = 17.78 / 10.24 ≈ 1.736 is the larger of the two fits (10 / 7.68 ≈ 1.302 in height);
        // using it for y too keeps the sprite's aspect while covering the whole view.
        Assert.Equal(Go("BackgroundSprite").transform.localScale.x, Go("BackgroundSprite").transform.localScale.y);

        // The credits wait 0.5 s, then run from the top to the bottom in 1000 / 200 / 0.5 = 10 s, paused or not, and start over.
        ScrollRect credits = Go("ScreenFitUI/Credits").GetComponent<ScrollRect>();
        Frames(44);
        // 44 frames are about 1.47 s: after the 0.5 s wait, 0.97 s of a 10 s run leaves the
        // position near 0.9.
        Assert.InRange(credits.verticalNormalizedPosition, 0.89f, 0.91f);
        Time.timeScale = 0;
        // With time stopped the credits still move: 30 more frames take a further tenth of the
        // range.
        Frames(30);
        Assert.InRange(credits.verticalNormalizedPosition, 0.79f, 0.81f);
        // 240 frames later the run has reached the bottom, and 31 frames after that the position
        // reads 0.9 again because the scroll has started over.
        Frames(240);
        Assert.InRange(credits.verticalNormalizedPosition, 0f, 0.01f);
        Frames(31);
        Assert.InRange(credits.verticalNormalizedPosition, 0.89f, 0.91f);
    }

    [Fact]
    public void PortraitScreenAndStretchedSprite()
    {
        Load("Menu");
        // Turning KeepAspectRatio off lets the sprite's two axes scale apart; the finally block
        // restores the 1280 x 720 screen the other tests assume.
        Go("BackgroundSprite").GetComponent<AutoStretchSprite>().KeepAspectRatio = false;
        try
        {
            Screen.width = 720;
            Screen.height = 1280;
            Frames(1);
            Assert.False(Go("ScreenFitUI/Orientation/HorizontalPanel").activeSelf);
            Assert.True(Go("ScreenFitUI/Orientation/VerticalPanel").activeSelf);
            Assert.Equal(0.1f, Go("ScreenFitUI/BackgroundImage").GetComponent<AspectRatioFitter>().aspectRatio);
            Vector3 scale = Go("BackgroundSprite").transform.localScale;
            // x = (10 * 720 / 1280) / 10.24 ≈ 0.549 matches the narrow view's width and y = 10 /
            // 7.68 ≈ 1.302 its height, so the sprite is stretched rather than enlarged evenly.
            Assert.Equal(720f / 1280f * 10f / 10.24f, scale.x, 3);
            Assert.Equal(10f / 7.68f, scale.y, 3);
        }
        finally { Screen.width = 1280; Screen.height = 720; }
    }

    [Fact]
    public void ScrollingBackgroundRecyclesItsParts()
    {
        Load("Menu");
        Transform part0 = Go("ScrollingBackground/Part0").transform, part1 = Go("ScrollingBackground/Part1").transform, part2 = Go("ScrollingBackground/Part2").transform;
        // The parts sit side by side at equal spacing; that spacing is the width used to check
        // where a recycled part goes.
        float width = part1.position.x - part0.position.x;
        Assert.Equal(part2.position.x - part1.position.x, width, 3);
        // 6 units/s to the left: the first part, as wide as the 17.78-wide back camera view, has wholly left it after 2.95 s.
        Frames(85);
        // At 85 frames (about 2.83 s) the first part is still short of the 17.78 / 6 ≈ 2.96 s it
        // needs to leave, so it still sits left of Part1.
        Assert.True(part0.position.x < part1.position.x);
        Frames(5);
        // By 90 frames (3 s) it has left and been moved to one width past Part2, so the order runs
        // Part1, Part2, Part0 with the spacing unchanged.
        Assert.Equal(part2.position.x + width, part0.position.x, 3);
        Assert.Equal(part1.position.x + width, part2.position.x, 3);
    }

    [Fact]
    public void BackslashSavesAScreenshot()
    {
        Load("Level1");
        // Two presses a frame apart write two files with rising numbers rather than one file
        // written twice.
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
        ReturningPlayer();
        Load("Level1");
        Click("AmbienceUI/OpenPause");
        Time.timeScale = 1;
        // While the pause window is open, timeScale goes back to 0 within a frame even after the
        // test sets it to 1.
        Frames(1);
        Assert.Equal(0f, Time.timeScale);
        Click("AmbienceUI/PauseWindow/Close");
        // Closing the window resumes time and clears AppInfo's Pause flag.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AppInfo.Instance.Pause);

        // With AppInfo's Pause flag on, the hint window pauses only after a delay: time still runs
        // at 60 frames (2 s) and has stopped by 62.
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
        // The notice hides itself after about 150 frames (5 s): still shown at 148, gone by 151.
        Frames(148);
        Assert.True(Go("AmbienceUI/Notice").activeSelf);
        Frames(3);
        Assert.False(Go("AmbienceUI/Notice").activeSelf);

        // Camera.main is read before the cutscene, since it then becomes the cutscene camera while
        // the main camera and its follow script are off.
        Camera main = Camera.main;
        Click("AmbienceUI/OpenCutscene");
        Assert.False(main.enabled);
        Assert.False(main.GetComponentInParent<CameraFollowChar>().enabled);
        Assert.Same(Go("CutsceneView").GetComponent<Camera>(), Camera.main);
        Click("AmbienceUI/CloseCutscene");
        Assert.True(main.enabled);
        Assert.True(main.GetComponentInParent<CameraFollowChar>().enabled);

        Collider barrier = Go("Barrier").GetComponent<Collider>();
        // The barrier's collider is turned back on within one frame of being disabled.
        barrier.enabled = false;
        Frames(1);
        Assert.True(barrier.enabled);
    }

    [Fact]
    public void NoticeHidesAgainEachTimeItIsShown()
    {
        ReturningPlayer();
        Load("Level1");
        for (int i = 0; i < 2; i++)
        {
            // Each round shows the notice, which hides within 152 frames; the second round shows
            // the timer works again on a new showing.
            Click("AmbienceUI/ShowNotice");
            Assert.True(Go("AmbienceUI/Notice").activeSelf);
            Frames(152);
            Assert.False(Go("AmbienceUI/Notice").activeSelf);
        }
        // Hidden early by something else, it counts afresh from its next showing.
        Click("AmbienceUI/ShowNotice");
        Frames(60);
        Go("AmbienceUI/Notice").SetActive(false);
        Click("AmbienceUI/ShowNotice");
        Frames(120);
        // 60 frames before the early hiding plus 120 after the new showing make 180, past the
        // notice's 150-frame life, yet it is still shown: only the 120 count.
        Assert.True(Go("AmbienceUI/Notice").activeSelf);
    }

    [Fact]
    public void TestNavMeshDrawsTheRoadPathEveryThreeSeconds()
    {
        ReturningPlayer();
        Load("Level1");
        Transform nav = Go("TestNavMesh").transform;
        // The child transforms of TestNavMesh are the drawn path points, from near the car to near
        // the target.
        Transform[] first = nav.Cast<Transform>().ToArray();
        Assert.True(first.Length > 2);
        NavMeshHit hit;
        Assert.All(first, t => Assert.True(NavMesh.SamplePosition(t.position, out hit, 0.1f, 8)));
        Assert.True(Vector3.Distance(first[0].position, Go("NavTestCar").transform.position) < 10);
        Assert.True(Vector3.Distance(first.Last().position, Go("NavTestTarget").transform.position) < 10);

        Go("NavTestTarget").transform.position = new Vector3(0, 0, 80);
        // 91 frames is just over 3 s, so one redraw has run: every old point is destroyed, which
        // Unity's overloaded == reports as null, and the new path ends near the moved target.
        Frames(91);
        Transform[] second = nav.Cast<Transform>().ToArray();
        Assert.All(first, t => Assert.True(t == null));
        Assert.True(Vector3.Distance(second.Last().position, new Vector3(0, 0, 80)) < 10);
    }
}
