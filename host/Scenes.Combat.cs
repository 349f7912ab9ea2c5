// Scene part: Level1's weapons and NPCs: the player's weapons, bystanders, thugs and a gunman
// standing around (-40, 0, 40), and a scripted character nearby.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

public static partial class Scenes
{
    static void Level1Combat()
    {
        // An area-0 walkable square from (-60, 20) to (-20, 60) surrounds the NPCs placed around
        // (-40, 0, 40).
        Engine.AddNavMeshRect(new Vector3(-60, 0, 20), new Vector3(-20, 0, 60), 0);

        // Without an object tagged Player, the player setup is skipped and only the NPCs are
        // built.
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null)
        {
            CombatBones(player);
            Inventory inventory = player.GetComponent<Inventory>() ?? player.AddComponent<Inventory>();
            foreach (Weapon.WeaponID id in new[] { Weapon.WeaponID.baseBallWood, Weapon.WeaponID.pistol, Weapon.WeaponID.automatic, Weapon.WeaponID.rocketgun, Weapon.WeaponID.fireBall1 })
                inventory.AddWeapon(id);
            // Ammo goes to the four weapons that fire; the bat gets none.
            inventory.AddBullets(Weapon.WeaponID.pistol, 12);
            inventory.AddBullets(Weapon.WeaponID.automatic, 60);
            inventory.AddBullets(Weapon.WeaponID.rocketgun, 3);
            inventory.AddBullets(Weapon.WeaponID.fireBall1, 5);
        }

        // They stand until provoked.
        CombatNpc("Bystander1", new Vector3(-40, 0, 40), CharacterFraction.StandartNPC);
        CombatNpc("Bystander2", new Vector3(-43, 0, 40), CharacterFraction.StandartNPC).GetComponent<Inventory>().AddWeapon(Weapon.WeaponID.baseBallWood);
        CombatNpc("Thug1", new Vector3(-35, 0, 50), CharacterFraction.Enemy);
        // Thug2's hand gun goes off with each hand strike. Its shot starts a metre or more ahead of
        // the gun, so the gun sits behind the hand and the shot starts at the body, short of a target in reach.
        GameObject handGun = CombatChild(CombatNpc("Thug2", new Vector3(-34, 0, 51), CharacterFraction.Enemy).transform.Find("RightHand").gameObject, "HandGun", new Vector3(0, 0, -1.3f));
        handGun.SetActive(false);
        handGun.AddComponent<AudioSource>();
        EnemyPistol pistol = handGun.AddComponent<EnemyPistol>();
        pistol.fire = CombatChild(handGun, "Fire", Vector3.zero).transform;
        pistol.fire.gameObject.SetActive(false);
        pistol.sparks = Resources.Load<Transform>("Sparks");
        pistol.blood = Resources.Load<Transform>("Blood");
        // The gun is turned 90° about y relative to the hand.
        handGun.transform.localRotation = Quaternion.Euler(0, 90, 0);
        handGun.SetActive(true);
        Inventory gun = CombatNpc("Gunman", new Vector3(-40, 0, 46), CharacterFraction.Enemy).GetComponent<Inventory>();
        gun.AddWeapon(Weapon.WeaponID.pistol);
        gun.AddBullets(Weapon.WeaponID.pistol, 30);

        // A scripted character and the dummy it shoots at.
        GameObject actor = new GameObject("CutsceneActor");
        // The actor and the dummy are built inactive and activated once their bones and components
        // are in place, so their components first run with everything attached.
        actor.SetActive(false);
        actor.transform.position = new Vector3(-50, 0, 25);
        actor.AddComponent<NavMeshAgent>().speed = 3;
        actor.AddComponent<Animator>();
        actor.AddComponent<RagdollHelper>();
        CombatBones(actor);
        actor.AddComponent<CutsceneCharacterController>();
        actor.SetActive(true);
        GameObject dummy = new GameObject("TargetDummy");
        dummy.transform.position = new Vector3(-50, 0, 45);
        dummy.SetActive(false);
        // A kinematic body keeps the dummy still where it stands.
        dummy.AddComponent<Rigidbody>().isKinematic = true;
        CombatCapsule(dummy);
        dummy.AddComponent<Animator>();
        CombatBones(dummy);
        dummy.AddComponent<GTAThirdPersonCharacter>();
        dummy.AddComponent<CharLife>();
        CombatHealthbar(dummy);
        dummy.SetActive(true);
    }

    static GameObject CombatNpc(string name, Vector3 position, CharacterFraction fraction)
    {
        GameObject npc = new GameObject(name);
        npc.SetActive(false);
        npc.transform.position = position;
        npc.AddComponent<Rigidbody>().mass = 70;
        CombatCapsule(npc);
        npc.AddComponent<Animator>();
        CombatBones(npc);
        npc.AddComponent<GTAThirdPersonCharacter>().characterFraction = fraction;
        npc.AddComponent<CharLife>();
        npc.AddComponent<Inventory>();
        npc.AddComponent<RagdollHelper>();
        AICharacter ai = npc.AddComponent<AICharacter>();
        // startingState is private, so it is set by reflection; a renamed field makes GetField
        // return null and this line throw.
        typeof(AICharacter).GetField("startingState", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(ai, AICharacterState.None);
        CombatHealthbar(npc);
        npc.SetActive(true);
        return npc;
    }

    static void CombatHealthbar(GameObject character)
    {
        // The bar sits at 2.3, above the 1.8-high capsule.
        GameObject bar = CombatChild(character, "Healthbar", new Vector3(0, 2.3f, 0));
        bar.AddComponent<Canvas>();
        Healthbar healthbar = bar.AddComponent<Healthbar>();
        healthbar.inWorld = true;
        healthbar.showTime = 2;
        healthbar.disappearingTime = 1;
        healthbar.healthbar = CombatChild(bar, "Fill", Vector3.zero).AddComponent<Image>();
    }

    static void CombatCapsule(GameObject go)
    {
        CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
        // With center 0.9 and height 1.8, the capsule spans y 0 to 1.8, from the feet to the head.
        capsule.center = new Vector3(0, 0.9f, 0);
        capsule.radius = 0.4f;
        capsule.height = 1.8f;
    }

    // The humanoid bones the weapons and the aim use.
    static void CombatBones(GameObject character)
    {
        // Each bone is added only if no direct child of that name exists, so calling this again,
        // or on a player that already has bones, adds no duplicates.
        if (character.transform.Find("Spine") == null)
            CombatChild(character, "Spine", new Vector3(0, 1.2f, 0));
        if (character.transform.Find("RightHand") == null)
            CombatChild(character, "RightHand", new Vector3(0.3f, 1.3f, 0.3f));
        if (character.transform.Find("LeftHand") == null)
            CombatChild(character, "LeftHand", new Vector3(-0.3f, 1.3f, 0.3f));
    }

    static GameObject CombatChild(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        // Passing false to SetParent and then setting localPosition places the child relative to
        // its parent: a hand at (0.3, 1.3, 0.3) moves with its character.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }
}
