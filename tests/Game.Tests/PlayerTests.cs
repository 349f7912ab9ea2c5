/*
 * Drives the player in the Level1 scene through walking and running with stamina, jumping, cars,
 * lifting and throwing props, health and aid kits, energy drinks, money, the XP bar, the minimap,
 * breakable props, HUD buttons and damage events. Every test starts as a returning player set up
 * in the constructor and loads Level1 itself. It then moves the player by position, axes, buttons
 * or HUD clicks, runs the engine for frames or seconds, and checks positions, HUD state, inventory
 * counts and recorded events. Player looks the character up by tag on each access. EnterCar puts
 * the player beside the car before clicking the HUD enter button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

public class PlayerTests : World
{
    // A returning player: the short tutorials, which freeze the game, are done.
    public PlayerTests()
    {
        ReturningPlayer();
    }

    /// <summary>
    /// Looked up by the Player tag on every access, so it follows whichever object holds the tag;
    /// FindWithTag returns null when none does, and this then throws.
    /// </summary>
    static GTAThirdPersonCharacter Player { get { return GameObject.FindWithTag("Player").GetComponent<GTAThirdPersonCharacter>(); } }

    static void Wait(float seconds) { Engine.Run(seconds); }

    /// <summary>
    /// One frame is stepped so the button's effect is in place before the caller checks.
    /// </summary>
    static void Press(string button) { Engine.PressButton(button); Frames(1); }

    /// <summary>
    /// Puts the player at x = 7 beside the car and steps two frames before clicking CarEnter, which
    /// is hidden away from a car. Getting in is given 1.5 seconds.
    /// </summary>
    static void EnterCar()
    {
        Go("Player").transform.position = new Vector3(7, 0, 0);
        Frames(2);
        Engine.Click(Go("HUD/UniversalPanel/CarEnter"));
        Wait(1.5f);
    }

    [Fact]
    public void HudPanelsAndButtonsFollowThePlayer()
    {
        Load("Level1");
        Frames(2);
        // On foot only the move panel shows; CarEnter and PickUp stay hidden with nothing near.
        Assert.True(Go("HUD/CharMovePanel").activeSelf);
        Assert.False(Go("HUD/UniversalPanel/CarEnter").activeSelf);
        Assert.False(Go("HUD/UniversalPanel/PickUp").activeSelf);

        // z = 6 is beside the box, so PickUp shows.
        Go("Player").transform.position = new Vector3(0, 0, 6);
        Frames(2);
        Assert.True(Go("HUD/UniversalPanel/PickUp").activeSelf);

        // In the car the car panel replaces the move panel and CarEnter stays visible.
        EnterCar();
        Assert.True(Go("HUD/CarPanel").activeSelf);
        Assert.False(Go("HUD/CharMovePanel").activeSelf);
        Assert.True(Go("HUD/UniversalPanel/CarEnter").activeSelf);
    }

    [Fact]
    public void AxesWalkRunAndJumpWhileStaminaDrainsAndRefills()
    {
        Load("Level1");
        GTAThirdPersonCharacter player = Player;
        // Clear of the box, which a jump would land on.
        player.transform.position = new Vector3(-5, 0, 0);
        // Half the axis walks 2 to 3 units in one second without spending stamina.
        Engine.SetAxis("Vertical", 0.5f);
        Wait(1);
        float walked = player.transform.position.z;
        Assert.InRange(walked, 2f, 3f);
        Assert.Equal(player.staminaMaxParam, player.staminaParam);

        // The full axis runs 4.5 to 5.5 more units in a second and lowers stamina.
        Engine.SetAxis("Vertical", 1);
        Wait(1);
        Assert.InRange(player.transform.position.z - walked, 4.5f, 5.5f);
        float tired = player.staminaParam;
        Assert.True(tired < player.staminaMaxParam);

        Engine.SetAxis("Vertical", 0);
        // The jump rises above 0.2 within three frames and lands at 0 within 2 seconds. Stamina
        // must end above tired − 10, allowing the jump to cost less than 10 once regeneration is
        // counted.
        Press("Jump");
        Frames(3);
        Assert.True(player.transform.position.y > 0.2f);
        Wait(2);
        Assert.Equal(0f, player.transform.position.y, 3);
        Assert.True(player.staminaParam > tired - 10f);
    }

    [Fact]
    public void GetIntoCarDriveAndGetOutSwitchingCameras()
    {
        var seen = new List<string>();
        Load("Level1");
        // Records the car and its human driver on getting in and the car on getting out; the final
        // list shows exactly one of each, in order.
        TrafficEventMaster.Instance.OnGetInTheCar += (c, car) => seen.Add("in " + car.name + " " + car.GetComponentInChildren<CarSeatsSystem>().HumanDriver.name);
        TrafficEventMaster.Instance.OnGetOutTheCar += (c, car) => seen.Add("out " + car.name);
        EnterCar();
        GameObject rig = Go("CameraRig");
        Assert.NotNull(Player.SitInCarController.Vehicle);
        // In the car the RCC camera drives the rig and the follow camera is off; getting out
        // switches them back.
        Assert.True(rig.GetComponent<RCC_Camera>().enabled);
        Assert.False(rig.GetComponent<CameraFollowChar>().enabled);

        // Two seconds of throttle take the car past z = 5, and the seated player moves with it
        // (same z to 0 decimals).
        Engine.SetAxis("Vertical", 1);
        Wait(2);
        Engine.SetAxis("Vertical", 0);
        Vector3 car = Go("Car").transform.position;
        Assert.True(car.z > 5f);
        Assert.Equal(car.z, Player.transform.position.z, 0);

        // Submit gets out: the sit controller is cleared and the car's seat has no human driver.
        Press("Submit");
        Frames(2);
        Assert.Null(Player.SitInCarController);
        Assert.Null(Go("Car").GetComponentInChildren<CarSeatsSystem>().HumanDriver);
        Assert.True(rig.GetComponent<CameraFollowChar>().enabled);
        Assert.False(rig.GetComponent<RCC_Camera>().enabled);
        Assert.Equal(new[] { "in Car Player", "out Car" }, seen);
    }

    [Fact]
    public void LiftAPropAndThrowIt()
    {
        Load("Level1");
        Go("Player").transform.position = new Vector3(0, 0, 6);
        Frames(2);
        Engine.Click(Go("HUD/UniversalPanel/PickUp"));
        Wait(1);
        // After 1 second the pick-up camera is on, and after 4 more the player holds the box above
        // 1.5.
        Assert.True(Go("CameraRig").GetComponent<PickingUpObjectCamera>().enabled);
        Wait(4);
        CharPickingUpObject picking = Player.PickUpObjectController;
        Assert.Equal(CharPickingUpObject.PickingState.holding, picking.PickingUpState);
        Transform box = Go("Box").transform;
        Assert.True(box.position.y > 1.5f);

        // Pressing again throws the box: the controller is released, the box moves faster than 5
        // and is solid again rather than a trigger.
        Press("PickUpObject");
        Wait(1);
        Assert.Null(Player.PickUpObjectController);
        Assert.True(box.GetComponent<Rigidbody>().velocity.magnitude > 5f);
        Assert.False(box.GetComponent<Collider>().isTrigger);

        // It falls to the floor and can be lifted again.
        Wait(3);
        // Resting at y = 0, the box can be lifted again by standing 2 units to its left and
        // pressing.
        Assert.Equal(0f, box.position.y);
        Go("Player").transform.position = box.position + Vector3.left * 2;
        Press("PickUpObject");
        Wait(5);
        Assert.Equal(CharPickingUpObject.PickingState.holding, Player.PickUpObjectController.PickingUpState);
    }

    [Fact]
    public void OutOfStaminaThePlayerWalksUntilAJumpsCostIsBack()
    {
        Load("Level1");
        // With stamina at 0, the full axis only covers a walk's 2 to 3 units in the first second,
        // and the total reaches 6.5 to 8 after 1.5 seconds more.
        Player.staminaParam = 0;
        Engine.SetAxis("Vertical", 1);
        Wait(1);
        Assert.InRange(Player.transform.position.z, 2f, 3f);
        Wait(1.5f);
        Assert.InRange(Player.transform.position.z, 6.5f, 8f);
    }

    [Fact]
    public void DamageShowsOnTheBarsAndAidKitsRestoreHealth()
    {
        Load("Level1");
        CharLife life = Go("Player").GetComponent<CharLife>();
        // 40 damage from the car leaves 60 of 100, so every bar (HUD indicator, HUD bar, bar over
        // the player) fills to 0.6.
        life.TakeDamage(40, Go("Car"));
        Wait(0.2f);
        Assert.Equal(0.6f, Go("HUD/UniversalPanel/LifeIndicator").GetComponent<Image>().fillAmount, 3);
        Assert.Equal(0.6f, Go("HUD/UniversalPanel/HealthbarA/Fill").GetComponent<Image>().fillAmount, 3);
        Assert.Equal(0.6f, Go("Player/Healthbar/Fill").GetComponent<Image>().fillAmount, 3);

        GameObject aid = Go("HUD/UniversalPanel/UseAid");
        // The only aid kit restores health to 100 and is used up; clicking again with none left
        // ends with 3 kits after 1 second.
        Engine.Click(aid);
        Assert.Equal(100f, life.CurrentHealth);
        Assert.Equal(0, Go("Player").GetComponent<CharInventory>().AidKit);

        Frames(2);
        Engine.Click(aid);
        Wait(1);
        Assert.Equal(3, Go("Player").GetComponent<CharInventory>().AidKit);
    }

    [Fact]
    public void TheHudHealthBarStaysHiddenOnceDisabledAndLeftAloneOnceDestroyed()
    {
        Load("Level1");
        Frames(1);
        CharLife life = Go("Player").GetComponent<CharLife>();
        GameObject bar = Go("HUD/UniversalPanel/HealthbarA");
        // A bar switched off stays off when damage updates the bars.
        bar.SetActive(false);
        life.TakeDamage(10, Go("Car"));
        Assert.False(bar.activeSelf);

        bar.SetActive(true);
        // Once the bar is destroyed, later damage must not throw: health goes 100 − 10 − 10 = 80.
        Object.Destroy(bar);
        Frames(1);
        life.TakeDamage(10, Go("Car"));
        Frames(1);
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(80f, life.CurrentHealth);
    }

    [Fact]
    public void KitAndDrinkButtonsWaitForAPlayer()
    {
        Load("Level1");
        // Buttons made while no object is tagged Player, as while the player is replaced.
        GameObject player = Go("Player");
        player.tag = "Untagged";
        Transform panel = Go("HUD/UniversalPanel").transform;
        // Copies of the kit and drink buttons made while no object is tagged Player must not throw
        // when clicked. Once the tag is back, the same copies heal 40 damage up to 100 and refill
        // stamina to max.
        GameObject aid = Object.Instantiate(Go("HUD/UniversalPanel/UseAid"), panel);
        GameObject drink = Object.Instantiate(Go("HUD/UniversalPanel/UseEnergetic"), panel);
        Frames(2);
        Engine.Click(aid);
        Engine.Click(drink);
        Assert.Empty(Engine.Exceptions);

        player.tag = "Player";
        player.GetComponent<CharLife>().TakeDamage(40);
        Player.staminaParam = 10;
        Frames(1);
        Engine.Click(aid);
        Engine.Click(drink);
        Assert.Equal(100f, player.GetComponent<CharLife>().CurrentHealth);
        Assert.Equal(Player.staminaMaxParam, Player.staminaParam);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheEnergyLabelFollowsTheKeys()
    {
        Load("Level1");
        // The S key takes one energy: 30 becomes 29, shown as "29 / 30".
        Engine.PressKey(KeyCode.S);
        Frames(1);
        Assert.Equal(29, Energy.Instance.count);
        Assert.Equal("29 / 30", Energy.Instance.label.text);
    }

    [Fact]
    public void EnergyDrinkRefillsStaminaAndAVideoAddsDrinks()
    {
        Load("Level1");
        Player.staminaParam = 10;
        GameObject drink = Go("HUD/UniversalPanel/UseEnergetic");
        // One drink refills stamina from 10 to max and uses up the only drink. Clicking with none
        // left opens a dialog whose Yes adds 3 drinks and leaves timeScale at 1.
        Engine.Click(drink);
        Assert.Equal(Player.staminaMaxParam, Player.staminaParam);
        Assert.Equal(0, Go("Player").GetComponent<CharInventory>().EnergyDrink);

        Frames(2);
        Engine.Click(drink);
        Assert.True(Engine.Click(Go("DialogWindowExpPoint(Clone)/Panel/Yes")));
        Wait(1);
        Assert.Equal(3, Go("Player").GetComponent<CharInventory>().EnergyDrink);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void MoneyPacksAddToTheWallet()
    {
        Load("Level1");
        // Reaching z = −5 collects MoneyPack1: the pack is removed and 100 is added both to the
        // achievements gold and to CharParameters_Kostil's Money.
        Go("Player").transform.position = new Vector3(0, 0, -5);
        Frames(3);
        Assert.Null(Go("MoneyPack1"));
        Assert.Equal(100, AchievementsManager.CurrentGold);
        Assert.Equal(100, CharParameters_Kostil.inst.Money);
    }

    [Fact]
    public void XpBarShowsProgressToTheNextLevel()
    {
        Load("Level1");
        // Without the Menu before it, the level table comes with the AchievementUI that GameMenu's
        // Start makes, which starts a frame later.
        Frames(1);
        // Adds half the XP between the first two level thresholds; for example, thresholds of 0
        // and 1000 add 500, and a fill of 0.5 is expected.
        AchievementsManager.AddXP((AchievementsManager.PlayerLevels[1] - AchievementsManager.PlayerLevels[0]) / 2);
        GameObject bar = Go("HUD/CharMovePanel/ImageCurExp");
        // The fill is read after the bar is re-enabled, and the check allows one decimal.
        bar.SetActive(false);
        bar.SetActive(true);
        Assert.Equal(0.5f, bar.GetComponent<Image>().fillAmount, 1);
    }

    [Fact]
    public void MinimapFollowsTheCameraAndMarksFollowTargets()
    {
        Load("Level1");
        Frames(2);
        RectTransform mark = Go("HUD/MiniMap/Marks/MiniMapMark(Clone)").GetComponent<RectTransform>();
        RectTransform map = Go("HUD/MiniMap/Map").GetComponent<RectTransform>();
        Vector2 before = mark.anchoredPosition;
        Vector2 pivot = map.pivot;

        // A second of running moves the map's pivot and moves the mark down on the map; the
        // follow-target mark is blue.
        Engine.SetAxis("Vertical", 1);
        Wait(1);
        Engine.SetAxis("Vertical", 0);
        Frames(1);
        Assert.NotEqual(pivot, map.pivot);
        Assert.True(mark.anchoredPosition.y < before.y);
        Assert.Equal(Color.blue, mark.GetComponent<Image>().color);
    }

    [Fact]
    public void ACarKnocksTheHydrantIntoSprayAndTheSignLoose()
    {
        Load("Level1");
        // 3.5 seconds of throttle from the car's spot reach the hydrant and the sign: the spray
        // shows and the sign gets a PickableObject.
        EnterCar();
        Engine.SetAxis("Vertical", 1);
        Wait(3.5f);
        Engine.SetAxis("Vertical", 0);
        Frames(2);
        Assert.True(Go("Hydrant/Spray").activeSelf);
        Assert.NotNull(Go("Sign").GetComponent<PickableObject>());
    }

    [Fact]
    public void TheHydrantHidesFarFromTheCameraAndComesBack()
    {
        Load("Level1");
        // At z = −60 the hydrant is deactivated within 2 seconds, and back at the origin it is
        // active again.
        Go("Player").transform.position = new Vector3(0, 0, -60);
        Wait(2);
        Assert.False(Go("Hydrant").activeSelf);
        Go("Player").transform.position = Vector3.zero;
        Wait(2);
        Assert.True(Go("Hydrant").activeSelf);
    }

    [Fact]
    public void MistakesAreHarmless()
    {
        Load("Level1");
        // An aid kit at full health and a drink at full stamina are kept.
        Engine.Click(Go("HUD/UniversalPanel/UseAid"));
        Engine.Click(Go("HUD/UniversalPanel/UseEnergetic"));
        CharInventory inventory = Go("Player").GetComponent<CharInventory>();
        Assert.Equal(1, inventory.AidKit);
        Assert.Equal(1, inventory.EnergyDrink);
        // Nothing near to pick up or get into.
        Press("PickUpObject");
        Press("Submit");
        Assert.Null(Player.PickUpObjectController);
        Assert.Null(Player.SitInCarController);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DamageEventsCarryTheirSourceAndDeathIsReportedOnce()
    {
        Load("Level1");
        var damaged = new List<GameObject>();
        int died = 0;
        // The sourceless 50 records nothing. The car's 60 takes health below 0, records Car and
        // reports one death, and the last 10 to the dead character records nothing. The dead life
        // leaves CharLife.charlifes while the Player object stays.
        NPCEventMaster.Instance.OnNPCDamaged += (c, s) => damaged.Add(s);
        NPCEventMaster.Instance.OnNPCDied += c => died++;
        CharLife life = Go("Player").GetComponent<CharLife>();
        life.TakeDamage(50);
        life.TakeDamage(60, Go("Car"));
        life.TakeDamage(10, Go("Car"));
        Assert.Equal(new[] { Go("Car") }, damaged);
        Assert.Equal(1, died);
        Assert.DoesNotContain(life, CharLife.charlifes);
        Assert.NotNull(Go("Player"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheParkedCarWithoutASeatHidesItsDriver()
    {
        Load("Level1");
        // x = −8 is beside ParkedCar. Submit gets in without exceptions, and the driver is not
        // shown there.
        Go("Player").transform.position = new Vector3(-8, 0, 0);
        Frames(2);
        Press("Submit");
        Wait(1.5f);
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(Go("ParkedCar").transform, Player.SitInCarController.Vehicle.transform);
        Assert.False(Go("ParkedCar").GetComponentInChildren<CarSeatsSystem>().IsCharVisible);
    }

    [Fact]
    public void AHighlightedButtonGetsItsOutlineBackAfterAPanelSwitch()
    {
        Load("Level1");
        GameObject jump = Go("HUD/CharMovePanel/Jump");
        // HighlightingImage is added at runtime and the button is turned off and on one frame
        // apart; afterwards the button must carry a NicerOutline.
        jump.AddComponent<HighlightingImage>();
        jump.SetActive(false);
        Frames(1);
        jump.SetActive(true);
        Frames(1);
        Assert.NotNull(jump.GetComponent<NicerOutline>());
    }
}
