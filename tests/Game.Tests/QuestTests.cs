/*
 * Runs Level1 quests end to end through the World test base. Each test loads the level as a
 * returning player and starts a quest by index or through the HUD. It then drives the scene by
 * moving the player or car, clicking UI objects and advancing frames or seconds, and reads
 * outcomes from active flags, UI texts, gold, Time.timeScale, PlayerPrefs and the log file in
 * DataDir. The tests assert these indices: 0 FireQuest, 1 TalkQuest, 2 TrailQuest, 3 TailQuest, 4
 * TaxiQuest, 5 TaxiEndlessQuest, 6 RaceQuest, 7 CasinoQuest, 8 BombQuest.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Quest.Racing;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Derives from World, which supplies Go, Frames, Engine, Load, ReturningPlayer and DataDir to
/// every helper and test below.
/// </summary>
public class QuestTests : World
{
    // A returning player: the first-time tutorials that pause the game are done.
    static void LoadLevel()
    {
        ReturningPlayer();
        Load("Level1");
    }

    /// <summary>
    /// Looks the object up by path and returns its component of type T; Unity's GetComponent
    /// returns null when the component is absent, so the caller's next member access then throws.
    /// </summary>
    static T Get<T>(string path) where T : Component { return Go(path).GetComponent<T>(); }

    /// <summary>
    /// Fails the test at once if Engine.Click does not accept the click, then advances one frame
    /// before the caller's next step.
    /// </summary>
    static void Click(string path) { Assert.True(Engine.Click(Go(path))); Frames(1); }

    /// <summary>
    /// Starts the quest by index on the GTAQuestSystem singleton and waits two frames before
    /// reading CurrentQuest, which callers keep to check its timer and active flag later.
    /// </summary>
    static BaseQuest StartQuest(int index)
    {
        GTAQuestSystem.inst.StartQuest(index);
        Frames(2);
        return GTAQuestSystem.inst.CurrentQuest;
    }

    /// <summary>
    /// Reads the whole quest log; Contains checks an entry anywhere in it, while EndsWith checks
    /// only the latest entry.
    /// </summary>
    static string Log(string dataDir) { return File.ReadAllText(Path.Combine(dataDir, "LogFile.txt")); }

    static void EnterCar()
    {
        // Places the player at a fixed spot before pressing CarEnter, which must accept the click;
        // two seconds then pass before the car is moved.
        Go("Player").transform.position = new Vector3(8.4f, 0, 0.2f);
        Frames(2);
        Click("HUD/UniversalPanel/CarEnter");
        Engine.Run(2);
    }

    static void DriveTo(float x, float z, int frames = 5)
    {
        // Moves the car directly rather than driving it; callers pass larger frame counts, such as
        // 45, at pickup and gate spots, where the scene must react before the next step.
        Go("Car").transform.position = new Vector3(x, 0, z);
        Frames(frames);
    }

    [Fact]
    public void QuestButtonOffersAcceptStartsTimerCountsAndSuccessIsShownAndLogged()
    {
        LoadLevel();
        // The HUD quest button opens the accept window naming FireQuest; accepting activates it
        // and stores its index 0 under CurQuest.
        Click("HUD/UniversalPanel/QuestButton");
        Assert.True(Go("QuestsUI/MissionAcceptWindow").activeSelf);
        Assert.Equal("FireQuest", Get<Text>("QuestsUI/MissionAcceptWindow/Text").text);
        Click("QuestsUI/MissionAcceptWindow/Accept");
        BaseQuest quest = GTAQuestSystem.inst.CurrentQuest;
        Assert.True(Go("FireQuest").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("CurQuest"));

        Engine.Run(2);
        // The timer starts at 120 s (the next test shows it), so two seconds of run leave it
        // between 117 and 118.5, allowing for frame steps.
        Assert.InRange(quest.time, 117f, 118.5f);
        quest.PauseTimer();
        float paused = quest.time;
        Engine.Run(1);
        // PauseTimer holds the value exactly while time runs; after ContinueTimer the countdown
        // goes on.
        Assert.Equal(paused, quest.time);
        quest.ContinueTimer();
        Engine.Run(1);
        Assert.True(quest.time < paused);

        // Two hits of 10 are enough to put the fire out (three hits of 4 also are, below).
        // Completion deactivates the quest, clears CurrentQuest, sets CurQuest to -1 and shows the
        // complete window with timeScale 0.
        Get<FlameObject>("FireQuest/Fire").DealFireDamage(10);
        Get<FlameObject>("FireQuest/Fire").DealFireDamage(10);
        Frames(2);
        Assert.False(Go("FireQuest").activeSelf);
        Assert.Null(GTAQuestSystem.inst.CurrentQuest);
        Assert.Equal(-1, PlayerPrefs.GetInt("CurQuest"));
        Assert.True(Go("MissionCompleteWindow(Clone)").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // The start and completion entries are written on consecutive lines.
        Assert.Contains("Quest started: FireQuest\nQuest completed: FireQuest", Log(DataDir));

        // Continue sets timeScale back to 1 and brings back the character movement panel.
        Click("MissionCompleteWindow(Clone)/Continue");
        Frames(2);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Go("HUD/CharMovePanel").activeSelf);
    }

    [Fact]
    public void ATimedQuestFailsAtZeroAndTheSkipButtonCompletesTheRunningQuest()
    {
        LoadLevel();
        BaseQuest quest = StartQuest(0);
        // With 0.5 s left, one second of run crosses zero. This fails the quest: no complete
        // window appears and no gold is paid.
        quest.time = 0.5f;
        Engine.Run(1);
        Assert.False(quest.gameObject.activeSelf);
        Assert.EndsWith("Quest failed: FireQuest", Log(DataDir));
        Assert.Null(Go("MissionCompleteWindow(Clone)"));
        Assert.Equal(0, AchievementsManager.CurrentGold);

        // A restarted quest gets a fresh 120 s timer, compared to zero decimal places.
        Assert.Equal(120f, StartQuest(0).time, 0);
        // NextQuest completes the running quest rather than failing it, logs the completion and
        // clears CurrentQuest.
        Click("QuestsUI/NextQuest");
        Assert.EndsWith("Quest completed: FireQuest", Log(DataDir));
        Assert.Null(GTAQuestSystem.inst.CurrentQuest);
    }

    [Fact]
    public void TaxiCarriesEachPassengerInOrderThenCompletes()
    {
        LoadLevel();
        BaseQuest quest = StartQuest(4);
        // Start1 marks the first pickup and is active before the player enters the car.
        Assert.True(Go("TaxiQuest/Start1").activeSelf);
        EnterCar();
        // Waiting 45 frames at (34,30) picks up the first passenger: Start1 hides and its drop-off
        // End1 appears. Dropping at (60,30) shows Start2, and the quest stays active until the
        // second drop at (60,50).
        DriveTo(34, 30, 45);
        Assert.False(Go("TaxiQuest/Start1").activeSelf);
        Assert.True(Go("TaxiQuest/End1").activeSelf);
        DriveTo(60, 30);
        Assert.True(Go("TaxiQuest/Start2").activeSelf);
        Assert.True(quest.gameObject.activeSelf);
        DriveTo(31, 50);
        DriveTo(60, 50);
        Assert.False(quest.gameObject.activeSelf);
        Assert.EndsWith("Quest completed: TaxiQuest", Log(DataDir));
    }

    [Fact]
    public void TheSecondPassengerWalksToTheWaitingTaxiWhileTheFirstStillStandsNearby()
    {
        LoadLevel();
        StartQuest(4);
        EnterCar();
        DriveTo(34, 30, 45);
        DriveTo(60, 30);
        // The taxi waits at (34,50) rather than at (31,50), where the previous test picked up; the
        // second passenger still boards within 45 frames.
        DriveTo(34, 50, 45);
        Assert.False(Go("TaxiQuest/Start2").activeSelf);
        Assert.True(Go("TaxiQuest/End2").activeSelf);

        LoadLevel();
        StartQuest(5);
        EnterCar();
        DriveTo(84, -10, 45);
        DriveTo(80, 20);
        // In the endless variant the next pickup appears only after the 5.5 s wait, as the endless
        // test shows, before the taxi waits at (84,40).
        Engine.Run(5.5f);
        DriveTo(84, 40, 45);
        Assert.False(Go("TaxiEndlessQuest/Start2").activeSelf);
        Assert.True(Go("TaxiEndlessQuest/End2").activeSelf);
    }

    [Fact]
    public void TaxiFailsWhenThePassengerOrTheCarDies()
    {
        LoadLevel();
        StartQuest(4);
        // Killing the spawned passenger fails the quest even before the player enters the car.
        Object.FindObjectsOfType<CharLife>().First(c => c.name == "Passenger(Clone)").TakeDamage(1000);
        Frames(2);
        Assert.EndsWith("Quest failed: TaxiQuest", Log(DataDir));

        LoadLevel();
        StartQuest(4);
        EnterCar();
        // In the second case the car is destroyed by damage while on its way to the pickup.
        DriveTo(31, 30);
        Get<CarLife>("Car").TakeDamage(100000);
        Frames(2);
        Assert.EndsWith("Quest failed: TaxiQuest", Log(DataDir));
    }

    [Fact]
    public void EndlessTaxiPaysEachDropOffAndTheNextPassengerFollows()
    {
        LoadLevel();
        StartQuest(5);
        EnterCar();
        int gold = AchievementsManager.CurrentGold;
        Transform passenger = Go("Passenger(Clone)").transform;
        // The waiting passenger carries a minimap mark, which is removed once the passenger is
        // picked up at (81,-10).
        Assert.Contains(Object.FindObjectsOfType<MiniMapMark>(), m => m.Target == passenger);
        DriveTo(81, -10);
        Assert.DoesNotContain(Object.FindObjectsOfType<MiniMapMark>(), m => m.Target == passenger);
        DriveTo(80, 20);
        // Each drop-off pays 100 gold. Start2 stays hidden right after a drop and shows only after
        // 5.5 s.
        Assert.Equal(gold + 100, AchievementsManager.CurrentGold);
        Assert.False(Go("TaxiEndlessQuest/Start2").activeSelf);
        Engine.Run(5.5f);
        Assert.True(Go("TaxiEndlessQuest/Start2").activeSelf);
        DriveTo(81, 40);
        DriveTo(80, 70);
        Assert.Equal(gold + 200, AchievementsManager.CurrentGold);
        // After two drop-offs the endless quest is still running.
        Assert.NotNull(GTAQuestSystem.inst.CurrentQuest);

        // After the taxi waits 170 frames at (80,0), the current target NPC is killed; after 5.5 s
        // a next pickup still appears.
        DriveTo(80, 0, 170);
        Object.FindObjectOfType<TargetArrowNPC>().GetComponent<CharLife>().TakeDamage(1000);
        Engine.Run(5.5f);
        Assert.True(Go("TaxiEndlessQuest/Start2").activeSelf);
    }

    [Fact]
    public void RaceCountsDownFromTheGateTakesCheckpointsInOrderAndTheFirstAtTheFinishWins()
    {
        LoadLevel();
        StartQuest(6);
        EnterCar();
        // The race timer shows its full two minutes until the car stands in the gate at (30,-30),
        // which starts the countdown shown in StartTime.
        Assert.Equal("02:00", Get<Text>("RaceQuest/RaceUI/Timer").text);
        DriveTo(30, -30, 45);
        Assert.Equal("2", Get<Text>("RaceQuest/RaceUI/StartTime").text);
        // After three seconds the countdown text is empty, the clock has started counting down and
        // the player is second of two.
        Engine.Run(3);
        Assert.Equal("", Get<Text>("RaceQuest/RaceUI/StartTime").text);
        Assert.Equal("2/2", Get<Text>("RaceQuest/RaceUI/Position").text);
        Assert.StartsWith("01:5", Get<Text>("RaceQuest/RaceUI/Timer").text);
        // Going straight to (30,-70) before (30,-50) ends nothing, so checkpoints count only in
        // order; once both are taken in order, the player leads and reaching (50,-70) wins.
        DriveTo(30, -70);
        Assert.True(Go("RaceQuest").activeSelf);
        DriveTo(30, -50);
        DriveTo(30, -70, 40);
        Assert.Equal("1/2", Get<Text>("RaceQuest/RaceUI/Position").text);
        DriveTo(50, -70);
        Assert.EndsWith("Quest completed: RaceQuest", Log(DataDir));
    }

    [Fact]
    public void RaceStartsForThePlayerAfterAnEmptyCarStoodInTheGate()
    {
        LoadLevel();
        StartQuest(6);
        // The car first stands in the gate with no driver and is returned to where it was parked.
        // The countdown then starts once the player drives it back into the gate.
        Vector3 parked = Go("Car").transform.position;
        DriveTo(30, -30, 45);
        DriveTo(parked.x, parked.z);
        EnterCar();
        DriveTo(30, -30, 45);
        Assert.Equal("2", Get<Text>("RaceQuest/RaceUI/StartTime").text);
    }

    [Fact]
    public void ARaceThatNeedsNoFinishRunsOnPastItsLastCheckpoint()
    {
        LoadLevel();
        StartQuest(6);
        // With needToFinish off, the race stays active after the last checkpoint and the finish
        // spot. The position text stays the same for three more seconds, and Engine records no
        // exception.
        Get<RaceGame>("RaceQuest").needToFinish = false;
        EnterCar();
        DriveTo(30, -30, 45);
        Engine.Run(3);
        DriveTo(30, -50);
        DriveTo(30, -70);
        DriveTo(50, -70);
        string position = Get<Text>("RaceQuest/RaceUI/Position").text;
        Engine.Run(3);
        Assert.True(Go("RaceQuest").activeSelf);
        Assert.Equal(position, Get<Text>("RaceQuest/RaceUI/Position").text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RaceIsLostWhenTheRivalFinishesFirstOrTheRaceTimeRunsOut()
    {
        LoadLevel();
        StartQuest(6);
        EnterCar();
        DriveTo(30, -30, 45);
        Engine.Run(3);
        // The rival is placed on the finish spot right after the start, so it finishes first and
        // the player's later arrival fails the race.
        Go("RaceQuest/RivalCar").transform.position = new Vector3(50, 0, -70);
        Frames(3);
        DriveTo(30, -50);
        DriveTo(30, -70);
        DriveTo(50, -70);
        Assert.EndsWith("Quest failed: RaceQuest", Log(DataDir));

        // Taken again, the race starts afresh at its gate, with its rival.
        StartQuest(6);
        // The second case sets the race clock to 2 s before the gate. The rival must have left
        // (35,0,-30) once the race runs, and 2.5 s after the 3 s countdown the time runs out.
        Get<RaceTimer>("RaceQuest/RaceUI/Timer").timeInSeconds = 2;
        DriveTo(30, -30, 45);
        Engine.Run(3);
        Assert.NotEqual(new Vector3(35, 0, -30), Go("RaceQuest/RivalCar").transform.position);
        Engine.Run(2.5f);
        Assert.EndsWith("Quest failed: RaceQuest", Log(DataDir));
    }

    [Fact]
    public void CasinoTriggerAsksBetStepsWithinLimitsSpinsPayByTheRulesAndTheQuestCompletesAtItsWinnings()
    {
        LoadLevel();
        BaseQuest quest = StartQuest(7);
        // Standing at (-30,-30) during quest 7 opens the casino question dialog, and Yes shows the
        // casino panel.
        Go("Player").transform.position = new Vector3(-30, 0, -30);
        Frames(3);
        Assert.Equal("Go to casino?", Get<Text>("DialogWindow(Clone)/Panel/Question").text);
        Click("DialogWindow(Clone)/Panel/Yes");
        Frames(2);
        Assert.True(Go("Casino/CasinoPanel").activeSelf);

        // Play with no gold takes nothing. Two Bonus presses bring gold to 500, and four RateDown
        // followed by one RateUp leave the bet at 75.
        Click("Casino/CasinoPanel/Play");
        Assert.Equal(0, AchievementsManager.CurrentGold);
        Click("Casino/CasinoPanel/Bonus");
        Click("Casino/CasinoPanel/Bonus");
        Assert.Equal(500, AchievementsManager.CurrentGold);
        for (int i = 0; i < 4; i++)
            Click("Casino/CasinoPanel/RateDown");
        Click("Casino/CasinoPanel/RateUp");
        Assert.Equal("75", Get<Text>("Casino/CasinoPanel/Rate").text);

        int session = 0;
        // session holds the running total that the casino reports with each win; it decides the
        // 100-gold bonus and whether the quest should have ended.
        CasinoController.Instance.OnWonMoney += (win, total) => session = total;
        // Spins until the quest ends, at most 30. Each Play takes the 75 bet at once, and 8 s lets
        // the reels stop.
        for (int spin = 0; spin < 30 && quest.gameObject.activeSelf; spin++)
        {
            int gold = AchievementsManager.CurrentGold;
            Click("Casino/CasinoPanel/Play");
            Assert.Equal(gold - 75, AchievementsManager.CurrentGold);
            Engine.Run(8);
            // The pay line is the five barrel elements resting at local y 0, each named by its
            // symbol number.
            int[] symbols = Object.FindObjectsOfType<BarrelElement>().Where(e => e.transform.localPosition.y == 0).Select(e => int.Parse(e.name)).ToArray();
            Assert.Equal(5, symbols.Length);
            int pay = 0;
            // Each group of equal symbols pays by its size: 1 pays 0, 2 pays 112, 3 pays 150, 4
            // pays 375, 5 pays 1500. For example 3,3,7,7,1 gives two pairs, 224. Once the reported
            // total reaches 100, gold also gains 100 and the quest must be inactive.
            foreach (var group in symbols.GroupBy(x => x))
                pay += new[] { 0, 0, 75 + 37, 150, 375, 1500 }[group.Count()];
            Assert.Equal(gold - 75 + pay + (session < 100 ? 0 : 100), AchievementsManager.CurrentGold);
            // A dialog shown after a spin is declined so the next Play click reaches the panel.
            if (Go("DialogWindow(Clone)") != null)
                Click("DialogWindow(Clone)/Panel/No");
            Assert.Equal(session < 100, quest.gameObject.activeSelf);
            // Adds the 75 back so each spin's deduction is checked from a known balance.
            AchievementsManager.AddGold(75);
        }
        Assert.False(quest.gameObject.activeSelf);
        Assert.True(Go("MissionCompleteWindow(Clone)").activeSelf);
    }

    static int Listeners(UnityEngine.Events.UnityEventBase e)
    {
        // Returns the number of entries in UnityEventBase's non-public listeners field, read by
        // reflection as an IList.
        return ((System.Collections.IList)typeof(UnityEngine.Events.UnityEventBase).GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(e)).Count;
    }

    [Fact]
    public void AnEndedRaceOrCasinoQuestLetsGoOfTheCheckpointsAndTheCasino()
    {
        LoadLevel();
        // Starting the race adds exactly one listener to the checkpoint trigger event, and
        // skipping it with NextQuest brings the count back to the value at load.
        int listeners = Listeners(GetCheckPoint.OnEvenetTriggerEnter);
        StartQuest(6);
        Assert.Equal(listeners + 1, Listeners(GetCheckPoint.OnEvenetTriggerEnter));
        Click("QuestsUI/NextQuest");
        Frames(2);
        Assert.Equal(listeners, Listeners(GetCheckPoint.OnEvenetTriggerEnter));

        StartQuest(7);
        Click("QuestsUI/NextQuest");
        Frames(2);
        // After the skipped casino quest, CasinoController's non-public OnLeaveCasino field must
        // be null, so no handler of the ended quest is left on it.
        Assert.Null(typeof(CasinoController).GetField("OnLeaveCasino", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(CasinoController.Instance));
    }

    [Fact]
    public void LeavingTheCasinoFailsItsQuest()
    {
        LoadLevel();
        StartQuest(7);
        // Show opens the casino directly; closing it hides the panel and fails the running casino
        // quest.
        CasinoController.Instance.Show();
        Frames(2);
        Click("Casino/CasinoPanel/Close");
        Assert.False(Go("Casino/CasinoPanel").activeSelf);
        Assert.EndsWith("Quest failed: CasinoQuest", Log(DataDir));
    }

    static List<GameObject> Blinks(float seconds)
    {
        var seen = new List<GameObject>();
        // lit holds the images that are on, so an image is recorded only on the frame it turns on:
        // one that blinks twice is listed twice, and one that stays on is listed once.
        var lit = new HashSet<SelectImage>();
        for (int i = 0; i < seconds * 30; i++)
        {
            Frames(1);
            foreach (SelectImage blink in Object.FindObjectsOfType<SelectImage>())
            {
                if (blink.enabled && lit.Add(blink))
                    seen.Add(blink.gameObject);
                else if (!blink.enabled)
                    lit.Remove(blink);
            }
        }
        return seen;
    }

    [Fact]
    public void AWrongPressCostsFifteenSecondsAndRestartsTheSequence()
    {
        LoadLevel();
        BaseQuest quest = StartQuest(8);
        // Start begins the sequence, and the first image to light is the button to press.
        Click("BombQuest/BombPanel/Hint/Start");
        GameObject first = Blinks(3)[0];
        // Any other child of Buttons is a wrong press.
        GameObject wrong = Go("BombQuest/BombPanel/Buttons").transform.Cast<Transform>().First(b => b.gameObject != first).gameObject;
        float before = quest.time;
        Assert.True(Engine.Click(wrong));
        Assert.True(Engine.Click(wrong));
        Engine.Run(3);
        // Two wrong clicks and three seconds of run lower the timer by 15 to 18.5 s: one 15 s
        // penalty plus the elapsed time. The second click therefore adds no second penalty, and
        // the quest stays active.
        Assert.InRange(before - quest.time, 15f, 18.5f);
        Assert.True(quest.gameObject.activeSelf);

        quest.time = 10;
        // With 10 s left, a button that did not open the replayed sequence is pressed; the 15 s
        // penalty exceeds the time left and fails the quest.
        Assert.True(Engine.Click(Blinks(6)[0] == wrong ? first : wrong));
        Engine.Run(3);
        Assert.EndsWith("Quest failed: BombQuest", Log(DataDir));
    }

    [Fact]
    public void AFailedEventStepEndsTheEventQuestWithoutReward()
    {
        LoadLevel();
        Frames(2);
        // EventQuest is present at load without StartQuest; CureItemEnd(false) removes it and its
        // KillEnemy step and pays no gold.
        Go("EventQuest").GetComponent<EventQuestBase>().CureItemEnd(false);
        Frames(2);
        Assert.Null(Go("EventQuest"));
        Assert.Null(Go("KillEnemy(Clone)"));
        Assert.Equal(0, AchievementsManager.CurrentGold);
    }

    [Fact]
    public void TailingAtADistanceToThePathEndWins()
    {
        LoadLevel();
        StartQuest(3);
        // From (60,0,2) the player keeps a distance that is neither too close nor too far; after
        // 16 s the quest completes and no warning message is left.
        Go("Player").transform.position = new Vector3(60, 0, 2);
        Engine.Run(16);
        Assert.EndsWith("Quest completed: TailQuest", Log(DataDir));
        Assert.Null(Go("CanvasTextMessage(Clone)"));
    }

    [Fact]
    public void TrailStartsAtItsStartPointAndItsLastPointCompletesTheQuest()
    {
        LoadLevel();
        StartQuest(2);
        Transform trail = Go("TrailQuest/Trail").transform;
        Assert.True(trail.childCount > 4);
        // Standing at (-40,24) before the start leaves the quest running. (-40,10) hides
        // TrailStart and lights the trail, with at least one active point emitting, and (-40,24)
        // then completes the quest.
        Go("Player").transform.position = new Vector3(-40, 0, 24);
        Frames(3);
        Assert.True(Go("TrailQuest").activeSelf);
        Go("Player").transform.position = new Vector3(-40, 0, 10);
        Frames(3);
        Assert.False(Go("TrailQuest/TrailStart").activeSelf);
        Go("Player").transform.position = new Vector3(-40, 0, 16);
        Frames(3);
        Assert.Contains(trail.Cast<Transform>(), p => p.gameObject.activeSelf && p.GetComponent<EllipsoidParticleEmitter>().emit);
        Go("Player").transform.position = new Vector3(-40, 0, 24);
        Frames(3);
        Assert.EndsWith("Quest completed: TrailQuest", Log(DataDir));
    }

    [Fact]
    public void FireLosesItsResistanceFirstThenItsHealthPaysAndTakenAgainIsPutOutByShots()
    {
        LoadLevel();
        BaseQuest quest = StartQuest(0);
        FlameObject fire = Get<FlameObject>("FireQuest/Fire");
        // After the first 4 damage FireResistance is still 1 and the quest is active. The third
        // hit of 4 puts the fire out and pays 150 gold and 100 XP.
        fire.DealFireDamage(4);
        Assert.Equal(1f, fire.FireResistance);
        Assert.True(quest.gameObject.activeSelf);
        fire.DealFireDamage(4);
        Assert.True(quest.gameObject.activeSelf);
        fire.DealFireDamage(4);
        Assert.False(quest.gameObject.activeSelf);
        Assert.EndsWith("Quest completed: FireQuest", Log(DataDir));
        Assert.Equal(150, AchievementsManager.CurrentGold);
        Assert.Equal(100, AchievementsManager.CurrentXP);

        Frames(2);
        Click("MissionCompleteWindow(Clone)/Continue");
        // Taken again, the fire is fought with pistol shots from (40,0,0). One shot drives
        // resistance below zero, and a second shot half a second later finishes it, bringing gold
        // to 300.
        StartQuest(0);
        GTAThirdPersonCharacter player = Get<GTAThirdPersonCharacter>("Player");
        player.transform.position = new Vector3(40, 0, 0);
        player.TakeWeapon(Weapon.WeaponID.pistol);
        player.Attake();
        Assert.True(Get<FlameObject>("FireQuest/Fire").FireResistance < 0);
        Engine.Run(0.5f);
        player.Attake();
        Assert.Equal(300, AchievementsManager.CurrentGold);
    }

    [Fact]
    public void TalkingNpcTypesEachStepAndTheLastStepEndsTheTalk()
    {
        LoadLevel();
        StartQuest(1);
        // Near (-50,-9) the TalkingUI opens and types its line over time: partial after 3 frames,
        // complete after 1 s. Next shows the following line, and Next on the last line closes the
        // UI and completes the quest.
        Go("Player").transform.position = new Vector3(-50, 0, -9);
        Frames(3);
        Text text = Get<Text>("TalkingUI(Clone)/Panel/Text");
        Assert.True(text.text.Length < "Hello there".Length);
        Engine.Run(1);
        Assert.Equal("Hello there", text.text);
        Click("TalkingUI(Clone)/Panel/Next");
        Engine.Run(1);
        Assert.Equal("Bring me the money", text.text);
        Click("TalkingUI(Clone)/Panel/Next");
        Frames(2);
        Assert.Null(Go("TalkingUI(Clone)"));
        Assert.EndsWith("Quest completed: TalkQuest", Log(DataDir));
    }

    [Fact]
    public void QuestItemsAreAddedCountedRemovedAndShownSortedByCount()
    {
        LoadLevel();
        InventoryQuestItems items = Get<InventoryQuestItems>("QuestsUI/QuestItems");
        // AddItem takes an id, an image (null here) and a count. ChangeCount sets the count rather
        // than adding to it, so item 1 goes from 2 to 7, and an unknown id counts 0.
        items.AddItem(1, null, 2);
        items.AddItem(2, null, 5);
        items.AddItem(3, null, 3);
        items.ChangeCount(1, 7);
        Assert.Equal(7, items.GetCountFromItem(1));
        Assert.Equal(0, items.GetCountFromItem(9));
        Frames(4);
        // After a few frames the item children are ordered by count, highest first: 7, 5, 3.
        Assert.Equal(new[] { "7", "5", "3" }, items.transform.Cast<Transform>().Select(t => t.GetComponentInChildren<Text>().text).ToArray());
        // Removing an item drops its child, and its count then reads 0.
        items.RemoveItem(2);
        Frames(2);
        Assert.Equal(2, items.transform.childCount);
        Assert.Equal(0, items.GetCountFromItem(2));
    }

    [Fact]
    public void GunShopOpensAndPausesInItsTriggerClosesOnLeavingAndMagazBtnTogglesTheShop()
    {
        LoadLevel();
        Assert.False(Go("GunShopUI/GunShopPanel").activeSelf);
        // Entering the shop trigger at (0,0,60) opens the panel with timeScale 0, and MagazBtn
        // toggles the Magaz subpanel. Leave restores time, and walking out to (0,0,50) closes the
        // panel without pausing again.
        Go("Player").transform.position = new Vector3(0, 0, 60);
        Frames(3);
        Assert.True(Go("GunShopUI/GunShopPanel").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Click("GunShopUI/GunShopPanel/MagazBtn");
        Assert.True(Go("GunShopUI/GunShopPanel/Magaz").activeSelf);
        Click("GunShopUI/GunShopPanel/MagazBtn");
        Assert.False(Go("GunShopUI/GunShopPanel/Magaz").activeSelf);
        Click("GunShopUI/GunShopPanel/Leave");
        Assert.Equal(1f, Time.timeScale);
        Go("Player").transform.position = new Vector3(0, 0, 50);
        Frames(3);
        Assert.False(Go("GunShopUI/GunShopPanel").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void BombMemoryGameReplaysEachStageChecksPressesAndWinsAfterThree()
    {
        LoadLevel();
        BaseQuest quest = StartQuest(8);
        // The quest opens paused on its hint, and Start restores time; the first stage blinks a
        // single button.
        Assert.Equal(0f, Time.timeScale);
        Click("BombQuest/BombPanel/Hint/Start");
        Assert.Equal(1f, Time.timeScale);
        List<GameObject> sequence = Blinks(3);
        Assert.Single(sequence);
        Transform lamps = Get<Transform>("BombQuest/BombPanel/Lamps");
        // Each stage replays one more button than the last, and pressing the whole sequence lights
        // one more lamp; after the third stage the quest completes within a second.
        for (int stage = 1; stage <= 3; stage++)
        {
            foreach (GameObject button in sequence)
                Assert.True(Engine.Click(button));
            if (stage < 3)
            {
                // Twenty frames pass before the next replay is sampled, for six seconds.
                Frames(20);
                sequence = Blinks(6);
                Assert.Equal(stage + 1, sequence.Count);
            }
            Frames(1);
            Assert.Equal(stage, lamps.Cast<Transform>().Count(l => l.gameObject.activeSelf));
        }
        Engine.Run(1);
        Assert.False(quest.gameObject.activeSelf);
        Assert.EndsWith("Quest completed: BombQuest", Log(DataDir));
    }

    [Fact]
    public void EventQuestRunsItsStepsInOrderAndPaysWhenAllAreDone()
    {
        LoadLevel();
        Assert.Equal("Clear the yard", Get<Text>("QuestsUI/EventQuestUI/Panel/Text").text);
        // At (-60,-60) two gangsters appear with red arrows. Killing both removes KillEnemy and,
        // after 7 s, leaves a DefuseBomb step; reaching (-95,-95) removes EventQuest and pays 100
        // gold.
        Go("Player").transform.position = new Vector3(-60, 0, -60);
        Engine.Run(2);
        CharLife[] enemies = Object.FindObjectsOfType<CharLife>().Where(c => c.name == "Gangster(Clone)").ToArray();
        Assert.Equal(2, enemies.Length);
        Assert.All(enemies, e => Assert.Equal(JoinArrow.ColorArrow.RED, e.GetComponent<TargetArrowNPC>().type));
        int gold = AchievementsManager.CurrentGold;
        foreach (CharLife enemy in enemies)
            enemy.TakeDamage(1000);
        Engine.Run(7);
        Assert.Null(Go("KillEnemy(Clone)"));
        Assert.NotNull(Go("DefuseBomb(Clone)"));
        Assert.NotNull(Go("EventQuest"));
        Go("Player").transform.position = new Vector3(-95, 0, -95);
        Frames(3);
        Assert.Null(Go("EventQuest"));
        Assert.Equal(gold + 100, AchievementsManager.CurrentGold);
    }

    [Fact]
    public void TailingTooCloseOrTooFarTooLongFails()
    {
        LoadLevel();
        StartQuest(3);
        // At (60,0,-11) the player is too close: "You were seen" shows, and the quest fails within
        // 3.5 s.
        Go("Player").transform.position = new Vector3(60, 0, -11);
        Frames(3);
        Assert.Equal("You were seen", Get<Text>("CanvasTextMessage(Clone)/Spy_BottomMessage").text);
        Engine.Run(3.5f);
        Assert.EndsWith("Quest failed: TailQuest", Log(DataDir));

        // Placed at (60,0,40) before restarting, the player is too far. After 11 s of that warning
        // the target is lost, and the quest fails three seconds later.
        Go("Player").transform.position = new Vector3(60, 0, 40);
        StartQuest(3);
        Frames(3);
        Assert.Equal("You are too far", Get<Text>("CanvasTextMessage(Clone)/Spy_BottomMessage").text);
        Engine.Run(11);
        Assert.Equal("You have lost your target", Get<Text>("CanvasTextMessage(Clone)/Spy_BottomMessage").text);
        Engine.Run(3);
        Assert.EndsWith("Quest failed: TailQuest", Log(DataDir));
    }

}
