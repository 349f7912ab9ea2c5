/*
 * Drives the player's third-person character in Level1 through weapon handling, damage and NPC
 * reactions, checking health, ammo and AI states after stepped frames or run time. LoadLevel fills
 * the player, tpc and inventory fields, so every test that uses them calls it first. PlaceAt puts
 * the player at a spot with identity rotation, near targets and NPCs whose places the scene fixes.
 * Health figures trace back to a TargetDummy of 100: one pistol shot leaves 75, two leave 50.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

public class CombatTests : World
{
    /// <summary>
    /// xUnit makes a new instance for each test, so these fields are filled afresh by LoadLevel in
    /// each.
    /// </summary>
    GameObject player;
    GTAThirdPersonCharacter tpc;
    Inventory inventory;

    // A returning player: the short tutorials, which freeze the game, are done.
    void LoadLevel()
    {
        ReturningPlayer();
        Load("Level1");
        player = GameObject.FindWithTag("Player");
        tpc = player.GetComponent<GTAThirdPersonCharacter>();
        inventory = player.GetComponent<Inventory>();
    }

    static GameObject Find(string name) { return GameObject.Find(name); }

    /// <summary>
    /// Throws if no active object has that name, since GameObject.Find then gives null.
    /// </summary>
    static float Health(string name) { return Find(name).GetComponent<CharLife>().CurrentHealth; }

    void PlaceAt(float x, float z)
    {
        player.transform.position = new Vector3(x, 0, z);
        // Identity rotation faces the player along +z, the way shots, strikes and untargeted
        // fireballs go in these tests.
        player.transform.rotation = Quaternion.identity;
    }

    [Fact]
    public void TakeSwitchAndDropWeapons_AmmoRunsOut()
    {
        LoadLevel();
        PlaceAt(-50, 40);
        tpc.TakeWeapon(Weapon.WeaponID.automatic);
        // The automatic is held at once after TakeWeapon; the switch to the pistol is checked
        // after a frame, when only one Weapon remains under the player.
        Assert.Equal(Weapon.WeaponID.automatic, tpc.currentWeapon.weaponID);
        tpc.TakeWeapon(Weapon.WeaponID.pistol);
        Frames(1);
        Assert.Equal(Weapon.WeaponID.pistol, tpc.currentWeapon.weaponID);
        Assert.Single(player.GetComponentsInChildren<Weapon>());

        // Removing 10 pistol bullets leaves 2 rounds, so two shots 15 frames apart empty it: 100 -
        // 25 - 25 = 50 on the dummy, and a third pull does nothing.
        inventory.RemoveBullets(Weapon.WeaponID.pistol, 10);
        Assert.Equal(2, tpc.currentWeapon.WeaponAmmo);
        tpc.Attake();
        Frames(15);
        tpc.Attake();
        Frames(15);
        Assert.Equal(0, inventory.BulletsCount(Weapon.WeaponID.pistol));
        Assert.Equal(50f, Health("TargetDummy"));
        tpc.Attake();
        Frames(15);
        Assert.Equal(50f, Health("TargetDummy"));

        // Once the pistol leaves the inventory the character falls back to noWeapon and cannot
        // take it again.
        inventory.RemoveWeapon(Weapon.WeaponID.pistol);
        Assert.Equal(Weapon.WeaponID.noWeapon, tpc.currentWeapon.weaponID);
        tpc.TakeWeapon(Weapon.WeaponID.pistol);
        Assert.Equal(Weapon.WeaponID.noWeapon, tpc.currentWeapon.weaponID);
    }

    [Fact]
    public void GunsRocketAndBatDamageWhatTheyHit()
    {
        LoadLevel();
        PlaceAt(-50, 40);
        tpc.TakeWeapon(Weapon.WeaponID.automatic);
        tpc.Attake();
        // One automatic shot takes 15 of the dummy's 100.
        Assert.Equal(85f, Health("TargetDummy"));

        PlaceAt(-43, 38.8f);
        tpc.TakeWeapon(Weapon.WeaponID.baseBallWood);
        // The bat swing, Attake(1), hits Bystander2 for 25 and leaves Bystander1 untouched.
        tpc.Attake(1);
        Assert.Equal(75f, Health("Bystander2"));
        Assert.Equal(100f, Health("Bystander1"));

        PlaceAt(-35, 44);
        tpc.TakeWeapon(Weapon.WeaponID.rocketgun);
        tpc.Attake();
        // Within 10 frames the rocket kills both thugs, and 2 rockets are left.
        Frames(10);
        Assert.Equal(0f, Health("Thug1"));
        Assert.Equal(0f, Health("Thug2"));
        Assert.Equal(2, inventory.BulletsCount(Weapon.WeaponID.rocketgun));
    }

    [Fact]
    public void TheAutomaticFiresWhileFire1IsHeld()
    {
        LoadLevel();
        PlaceAt(-50, 40);
        tpc.TakeWeapon(Weapon.WeaponID.automatic);
        // Holding Fire1 for 0.5 s keeps the automatic firing, so the dummy drops below 50, more
        // than three 15-point shots; after release, one frame lets the last shot land and the next
        // 0.5 s changes nothing.
        Engine.HoldButton("Fire1", true);
        Engine.Run(0.5f);
        Engine.HoldButton("Fire1", false);
        Frames(1);
        float health = Health("TargetDummy");
        Assert.True(health < 50f);
        Engine.Run(0.5f);
        Assert.Equal(health, Health("TargetDummy"));
    }

    [Fact]
    public void FireballIsCreatedInTheHandThrownAndDamagesTheTarget()
    {
        LoadLevel();
        PlaceAt(-50, 40);
        tpc.TakeWeapon(Weapon.WeaponID.fireBall1);
        // AimTargetPos points the throw at the dummy; the ball starts within 1.5 of the player and
        // within 90 frames takes 30 of the dummy's health, leaving 4 fireballs.
        tpc.AimTargetPos = Find("TargetDummy").transform.position;
        tpc.Attake();
        MagicBall ball = Object.FindObjectOfType<MagicBall>();
        Assert.NotNull(ball);
        Assert.True(Vector3.Distance(ball.transform.position, player.transform.position) < 1.5f);
        Frames(90);
        Assert.Equal(70f, Health("TargetDummy"));
        Assert.Equal(4, inventory.BulletsCount(Weapon.WeaponID.fireBall1));
    }

    [Fact]
    public void UntargetedFireballLeavesTheHand()
    {
        LoadLevel();
        PlaceAt(-30, 30);
        tpc.TakeWeapon(Weapon.WeaponID.fireBall1);
        // With no aim target set, the ball goes along the player's facing: from z = 30 it passes z
        // = 33 within 60 frames.
        tpc.Attake();
        MagicBall ball = Object.FindObjectOfType<MagicBall>();
        Frames(60);
        Assert.True(ball.transform.position.z > 33f);
    }

    [Fact]
    public void FightningControllerLetsOnlyTheNearestEnemiesStrike()
    {
        LoadLevel();
        FightningController fight = player.GetComponent<FightningController>();
        // At (-35, 48.8) the player is among the thugs; two frames let the controller find a
        // possible target before the strike.
        PlaceAt(-35, 48.8f);
        Frames(2);
        Assert.True(fight.PossibleTarget);
        tpc.Attake(1);
        Frames(10);
        GTAThirdPersonCharacter thug1 = Find("Thug1").GetComponent<GTAThirdPersonCharacter>();
        Assert.Equal(thug1, fight.CurrentEnemy);
        // Three enemies are listed, yet only the nearest are active: Thug1 may strike and the
        // Gunman may not.
        Assert.Equal(3, fight.Enemies.Count);
        Assert.True(fight.IsActiveEnemy(thug1));
        Assert.False(fight.IsActiveEnemy(Find("Gunman").GetComponent<GTAThirdPersonCharacter>()));
    }

    [Fact]
    public void TheStrikeTurnsToTheCurrentEnemyInReach()
    {
        LoadLevel();
        PlaceAt(-50, 43.8f);
        // The first strike hits the dummy; turned 180 degrees away, the second still does, because
        // the strike turns to the current enemy in reach: 100 - 10 - 10 = 80 at the fist's 10
        // each.
        tpc.Attake(1);
        Frames(30);
        player.transform.rotation = Quaternion.Euler(0, 180, 0);
        tpc.Attake(1);
        Assert.Equal(80f, Health("TargetDummy"));
    }

    [Fact]
    public void HitNpcsFightBackOrFleeAndTheDeadAreRemoved()
    {
        LoadLevel();
        // The player outlives the fight here: its death would end the level and pause the game.
        CharLife life = player.GetComponent<CharLife>();
        life.MaxHealth = 10000;
        life.RestoreHealth();
        PlaceAt(-40, 37);
        tpc.TakeWeapon(Weapon.WeaponID.pistol);
        // The first shot from (-40, 37) sends both bystanders fleeing while the Gunman stays idle;
        // the second, from (-40, 43), draws the Gunman, Thug1 and Bystander1 into attack, the
        // bystander aiming at the Gunman.
        tpc.Attake();
        Frames(2);
        Assert.Equal(AICharacterState.Escape, Find("Bystander1").GetComponent<AICharacter>().CurrentState);
        Assert.Equal(AICharacterState.Escape, Find("Bystander2").GetComponent<AICharacter>().CurrentState);
        Assert.Equal(AICharacterState.None, Find("Gunman").GetComponent<AICharacter>().CurrentState);

        PlaceAt(-40, 43);
        Frames(15);
        tpc.Attake();
        Frames(2);
        AICharacter gunman = Find("Gunman").GetComponent<AICharacter>();
        AICharacter bystander = Find("Bystander1").GetComponent<AICharacter>();
        Assert.Equal(AICharacterState.Attack, gunman.CurrentState);
        Assert.Equal(AICharacterState.Attack, Find("Thug1").GetComponent<AICharacter>().CurrentState);
        Assert.Equal(AICharacterState.Attack, bystander.CurrentState);
        Assert.Equal(gunman.transform, bystander.AttackTarget);
        // The gunman takes his pistol and fires (he puts it away once a target he shot is dead).
        bool fired = false;
        // Checked each frame because the Gunman may holster the pistol once his target dies, which
        // would hide a shot already fired; ammo below 30 counts as a shot.
        for (int i = 0; i < 90 && !fired; i++)
        {
            Frames(1);
            fired = gunman.TPC.currentWeapon.weaponID == Weapon.WeaponID.pistol && gunman.TPC.currentWeapon.WeaponAmmo < 30;
        }
        Assert.True(fired);

        GameObject thug = Find("Thug1");
        // Damage credited to the player kills Thug1, and within 5 s of run time the body is
        // destroyed, which Unity's == reports as null.
        thug.GetComponent<CharLife>().TakeDamage(1000f, player);
        Engine.Run(5f);
        Assert.True(thug == null);
    }

    [Fact]
    public void TheDeadStopActing()
    {
        LoadLevel();
        GameObject thug = Find("Thug1");
        // Thug1 is set on Bystander1 and killed 30 frames in; over the next 2.5 s he moves less
        // than 0.5 and the bystander keeps full health, so the dead neither walk nor strike.
        thug.GetComponent<AICharacter>().Attack(Find("Bystander1").transform);
        Frames(30);
        thug.GetComponent<CharLife>().TakeDamage(1000f);
        Vector3 at = thug.transform.position;
        Engine.Run(2.5f);
        Assert.True(Vector3.Distance(at, thug.transform.position) < 0.5f);
        Assert.Equal(100f, Health("Bystander1"));
    }

    [Fact]
    public void AnArmedNpcAimsAtAWalkersSpine()
    {
        LoadLevel();
        Find("Walker1").transform.position = new Vector3(-40, 0, 56);
        GunmanFiresAt(Find("Walker1").transform);
    }

    // The gunman attacks the target and fires at it without an error.
    static void GunmanFiresAt(Transform target)
    {
        // Gives the Gunman 3 s to draw, aim and fire; no caught exception and fewer than 30 rounds
        // left mean the shot went off.
        Find("Gunman").GetComponent<AICharacter>().Attack(target);
        Engine.Run(3f);
        Assert.Empty(Engine.Exceptions);
        Assert.True(Find("Gunman").GetComponent<GTAThirdPersonCharacter>().currentWeapon.WeaponAmmo < 30);
    }

    [Fact]
    public void AnArmedNpcAimsAtATargetWithoutASpine()
    {
        LoadLevel();
        // The dummy's rig maps no spine bone.
        GameObject dummy = Find("TargetDummy");
        // DestroyImmediate removes the Spine child at once, before the Gunman aims, where Destroy
        // would wait for the end of the frame.
        Object.DestroyImmediate(dummy.transform.Find("Spine").gameObject);
        GunmanFiresAt(dummy.transform);
    }

    [Fact]
    public void ARocketExplodesOnceOnItsFirstHit()
    {
        LoadLevel();
        // Thug2 stands right behind Thug1, in the rocket's path.
        Find("Thug2").transform.position = new Vector3(-35, 0, 51);
        CharLife thug1 = Find("Thug1").GetComponent<CharLife>();
        // Thug1 gets 1000 health so it survives and its loss can be counted: one explosion and 100
        // taken show the rocket burst once and did not go on to Thug2.
        thug1.MaxHealth = 1000;
        thug1.RestoreHealth();
        PlaceAt(-35, 43);
        tpc.TakeWeapon(Weapon.WeaponID.rocketgun);
        tpc.Attake();
        Frames(10);
        Assert.Single(Object.FindObjectsOfType<ExplosionDamage>());
        Assert.Equal(900f, thug1.CurrentHealth);
    }

    [Fact]
    public void HandStrikeFiresTheEnemyPistol()
    {
        LoadLevel();
        Frames(20);
        PlaceAt(-33.8f, 52f);
        GTAThirdPersonCharacter thug2 = Find("Thug2").GetComponent<GTAThirdPersonCharacter>();
        // Stopping Thug2's AI leaves the hand strike as its only action, so the player's whole
        // loss comes from that strike and the pistol shot it sets off.
        thug2.GetComponent<AICharacter>().Stop();
        thug2.Attake(1);
        Frames(3);
        // The fist's 10 and the shot's 50.
        Assert.Equal(40f, player.GetComponent<CharLife>().CurrentHealth);
    }

    [Fact]
    public void ScriptedCharacterWalksAimsShootsAndSwapsWeapons()
    {
        LoadLevel();
        CutsceneCharacterController actor = Find("CutsceneActor").GetComponent<CutsceneCharacterController>();
        // SetDestination walks the actor to within 0.5 of the spot within 5 s; then it aims at the
        // dummy and one pistol shot takes 25.
        actor.SetDestination(new Vector3(-50, 0, 35));
        Engine.Run(5f);
        Assert.True(Vector3.Distance(actor.transform.position, new Vector3(-50, 0, 35)) < 0.5f);
        actor.Aim(Find("TargetDummy").transform.position);
        actor.SetCurrentWeapon(Weapon.WeaponID.pistol);
        actor.Shoot();
        Assert.Equal(75f, Health("TargetDummy"));
        actor.SetCurrentWeapon(Weapon.WeaponID.automatic);
        // The weapon model changes a frame after SetCurrentWeapon.
        Frames(1);
        Assert.Equal(Weapon.WeaponID.automatic, actor.GetComponentInChildren<Weapon>().weaponID);
        actor.Shoot();
        // The automatic keeps firing until StopShooting: 0.3 s drops the dummy below 60, and 0.5 s
        // after the stop its health holds.
        Engine.Run(0.3f);
        actor.StopShooting();
        float health = Health("TargetDummy");
        Assert.True(health < 60f);
        Engine.Run(0.5f);
        Assert.Equal(health, Health("TargetDummy"));
    }
}
