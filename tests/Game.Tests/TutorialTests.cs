/*
 * Drives whole levels through the engine to check the tutorial flow. Short tutorials freeze time,
 * refuse a second start, end on their real HUD button and save progress under "TutorialNumber"
 * keys. The test also covers the staged tutorial quest and the stamina and weapons hints. Each
 * test seeds PlayerPrefs before Load, so the level opens with those tutorials already marked as
 * seen. It then steps frames and asserts on live scene objects.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

public class TutorialTests : World
{
    static GameObject Find(string name) { return GameObject.Find(name); }

    static GameObject Player { get { return GameObject.FindWithTag("Player"); } }

    /// <summary>
    /// Looked up again on every access, so it returns null once no ShortTutorial is left in the
    /// scene.
    /// </summary>
    static ShortTutorial Running { get { return UnityEngine.Object.FindObjectOfType<ShortTutorial>(); } }

    [Fact]
    public void CarTutorialFreezesUntilTheRealButtonIsPressed_ThenNeverAgain()
    {
        // Without these marks the takeGun tutorial opens on load, as the third test shows, and
        // would hold the controller before enterCar can start.
        PlayerPrefs.SetInt("TutorialNumber2", 1);
        PlayerPrefs.SetInt("TutorialNumber4", 1);
        Load("Level1");
        FirstExpirienceController controller = UnityEngine.Object.FindObjectOfType<FirstExpirienceController>();
        // This is the spot from which the enterCar tutorial is expected to appear during the run
        // that follows.
        Player.transform.position = new Vector3(8, 0, 0);
        Engine.Run(6);
        Assert.NotNull(Running);
        Assert.Equal(ShortTutorialType.enterCar, Running.Type);
        // A time scale of zero is how a running short tutorial freezes the game.
        Assert.Equal(0f, Time.timeScale);
        ShortTutorialUI ui = UnityEngine.Object.FindObjectOfType<ShortTutorialUI>();
        Assert.Equal("Tap the car button to get in", ui.GetComponentsInChildren<Text>().First().text);
        // The car tutorial's step hides the quest button while it runs.
        GameObject questButton = Go("HUD/UniversalPanel/QuestButton");
        Assert.False(questButton.activeSelf);
        Transform arrow = ui.transform.Find("Arrow(Clone)");
        Vector3 at = arrow.position;
        // The arrow must keep moving across frames while the game is frozen, so its motion can't
        // depend on scaled time.
        Frames(3);
        Assert.NotEqual(at, arrow.position);
        // Asked while another runs: refused, the running one stays.
        Assert.False(controller.StartTutorial(ShortTutorialType.shoot));

        // The click goes through the HUD's own car-enter button, not a tutorial overlay;
        // Engine.Click reports whether it hit.
        GameObject button = GTAUIManager.Instance.UIElementToButton(UIElement.carEnterButton).gameObject;
        Assert.True(Engine.Click(button));
        Frames(2);
        Assert.True(controller.GetProgress(ShortTutorialType.enterCar));
        // Completing enterCar stores 1 under index 0.
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialNumber0"));
        Assert.True(questButton.activeSelf);
        // A different tutorial may start right after, so the test only rules out enterCar still
        // running.
        Assert.True(Running == null || Running.Type != ShortTutorialType.enterCar);
        Assert.Null(UnityEngine.Object.FindObjectOfType<EnterCarShortTutorial>());
    }

    [Fact]
    public void SecondClickAfterTheStepEnded_DoesNotEndAnotherTutorial()
    {
        PlayerPrefs.SetInt("TutorialNumber1", 1);
        PlayerPrefs.SetInt("TutorialNumber2", 1);
        PlayerPrefs.SetInt("TutorialNumber4", 1);
        Load("Level1");
        FirstExpirienceController controller = UnityEngine.Object.FindObjectOfType<FirstExpirienceController>();
        Player.transform.position = new Vector3(8, 0, 0);
        Engine.Run(6);
        GameObject button = GTAUIManager.Instance.UIElementToButton(UIElement.carEnterButton).gameObject;
        Engine.Click(button);
        Frames(2);
        // Once enterCar has ended, the controller is free and accepts shoot.
        Assert.True(controller.StartTutorial(ShortTutorialType.shoot));
        Frames(2);
        // A late click on the car button must not end shoot, so time stays frozen.
        Engine.Click(button);
        Frames(2);
        Assert.Equal(ShortTutorialType.shoot, Running.Type);
        Assert.Equal(0f, Time.timeScale);
        // The shoot tutorial still holds the controller: a second one is refused.
        Assert.False(controller.StartTutorial(ShortTutorialType.shoot));
    }

    [Fact]
    public void TakeGunTutorialMeetsAFirstTimePlayer_TheHudButtonTakesAWeapon()
    {
        // With no saved prefs the player counts as first-time, and takeGun runs by the frame after
        // Load.
        Load("Level1");
        Frames(2);
        Assert.Equal(ShortTutorialType.takeGun, Running.Type);
        Assert.True(Engine.Click(GTAUIManager.Instance.UIElementToButton(UIElement.takeGun).gameObject));
        Frames(2);
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialNumber2"));
        Assert.NotEqual(Weapon.WeaponID.noWeapon, Player.GetComponent<GTAThirdPersonCharacter>().currentWeapon.weaponID);
    }

    [Fact]
    public void TutorialQuestStagesAdvanceOnTheirInputs()
    {
        // Every short tutorial is marked as seen, so none of them freezes the game while the quest
        // runs.
        ReturningPlayer();
        Load("Level1");
        GameObject quest = Find("TutorialQuest");
        // The stage is the name of the quest's only active child; Single throws if none or several
        // are active, which fails the test there.
        Func<string> stage = () => quest.transform.Cast<Transform>().Single(t => t.gameObject.activeSelf).name;
        Assert.Equal("Start", stage());
        Player.transform.position = new Vector3(-20, 0, -60);
        Frames(3);
        Assert.Equal("Look", stage());
        Assert.Equal("Swipe to look around", Find("TutorialUI").GetComponentInChildren<Text>().text);
        // The axis is held for 25 frames and then zeroed, so later stages get no leftover look
        // input.
        Engine.SetAxis("Mouse X", 5);
        Frames(25);
        Engine.SetAxis("Mouse X", 0);
        Assert.Equal("Walk", stage());
        Engine.SetAxis("Horizontal", 1);
        Engine.SetAxis("Vertical", 1);
        Frames(55);
        Engine.SetAxis("Horizontal", 0);
        Engine.SetAxis("Vertical", 0);
        Assert.Equal("TakeGun", stage());
        Assert.True(Player.GetComponent<Inventory>().HasWeapon(Weapon.WeaponID.pistol));
        Press("NextWeapon", 3);
        Assert.Equal("Shoot", stage());
        // Four shots leave the stage at Shoot and the fifth moves it to Jump, so the stage needs
        // five shots.
        Press("Fire1", 4);
        Assert.Equal("Shoot", stage());
        Press("Fire1", 1);
        Assert.Equal("Jump", stage());
        // The pistol the player had stays, with its own 12 bullets.
        Assert.Equal(12, Player.GetComponent<Inventory>().BulletsCount(Weapon.WeaponID.pistol));
        Press("Jump", 3);
        Assert.Equal("Finish", stage());
        // Reaching this second point deactivates the whole quest object.
        Player.transform.position = new Vector3(-30, 0, -65);
        Frames(3);
        Assert.False(quest.activeSelf);
    }

    /// <summary>
    /// Each press is followed by two frames so the stage can react before the next press.
    /// </summary>
    static void Press(string button, int times)
    {
        for (int i = 0; i < times; i++)
        {
            Engine.PressButton(button);
            Frames(2);
        }
    }

    [Fact]
    public void LowStaminaShowsTheStaminaHint_ThenItHides()
    {
        ReturningPlayer();
        Load("Level1");
        HintStamina hint = UnityEngine.Object.FindObjectOfType<HintStamina>();
        Assert.False(hint.imagePanel.enabled);
        // A stamina of 10 is low enough to show the hint and raise countShowing to 1; after the
        // run the hint hides and the count is back to 0.
        Player.GetComponent<GTAThirdPersonCharacter>().staminaParam = 10;
        Frames(2);
        Assert.True(hint.imagePanel.enabled);
        Assert.Equal(1, hint.countShowing);
        Engine.Run(5);
        Assert.False(hint.imagePanel.enabled);
        Assert.Equal(0, hint.countShowing);
    }

    [Fact]
    public void FirstKilledAttackerShowsTheWeaponsHint_Once()
    {
        ReturningPlayer();
        Load("Level1");
        HintWeapons hint = UnityEngine.Object.FindObjectOfType<HintWeapons>();
        // The panel is kept apart because the hint object itself is destroyed later and can no
        // longer be read.
        Image panel = hint.imagePanel;
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<StaminaIndicator>().GetComponent<BarBlinking>());
        Find("Walker1").GetComponent<AICharacter>().Attack(Player.transform);
        Find("Walker1").GetComponent<CharLife>().TakeDamage(1000);
        Frames(1);
        Assert.True(panel.enabled);
        Engine.Run(5);
        // Unity's overloaded == makes a destroyed object compare equal to null.
        Assert.True(hint == null);
        Assert.False(panel.enabled);
        // A second kill must not show the hint again.
        Find("Walker2").GetComponent<AICharacter>().Attack(Player.transform);
        Find("Walker2").GetComponent<CharLife>().TakeDamage(1000);
        Frames(1);
        Assert.False(panel.enabled);
    }

    [Fact]
    public void WeaponsHintDuringAQuestTakenOnTheFirstFrame_ShowsThenLetsGoOfTheQuestEvents()
    {
        ReturningPlayer();
        // Frames is not called yet, so the coroutine below is queued before the first frame runs.
        Engine.LoadSceneNow("Level1");
        // The quest starts in the first frame's physics step: after the hint's Start, before its first Update.
        GTAQuestSystem.inst.StartCoroutine(StartQuestAfterFixedUpdate());
        Frames(1);
        Assert.NotNull(GTAQuestSystem.inst.CurrentQuest);
        HintWeapons hint = UnityEngine.Object.FindObjectOfType<HintWeapons>();
        Find("Walker1").GetComponent<AICharacter>().Attack(Player.transform);
        Find("Walker1").GetComponent<CharLife>().TakeDamage(1000);
        Frames(1);
        Assert.True(hint.imagePanel.enabled);
        Engine.Run(5);
        Assert.True(hint == null);
        foreach (string name in new[] { "OnQuestStarted", "OnQuestCompleted" })
        {
            // The private static delegate fields behind the quest events are read by reflection,
            // and null means no subscribers. The C# reference to the destroyed hint still holds,
            // so ReferenceEquals can find any handler left bound to it.
            Delegate handlers = (Delegate)typeof(GTAQuestSystem).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.DoesNotContain(handlers == null ? new Delegate[0] : handlers.GetInvocationList(), d => ReferenceEquals(d.Target, hint));
        }
    }

    /// <summary>
    /// Waiting for a fixed update puts StartQuest(0) inside the first frame's physics step.
    /// </summary>
    static IEnumerator StartQuestAfterFixedUpdate()
    {
        yield return new WaitForFixedUpdate();
        GTAQuestSystem.inst.StartQuest(0);
    }
}
