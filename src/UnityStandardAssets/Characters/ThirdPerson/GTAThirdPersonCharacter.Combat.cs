/*
 * Handles arming and attacking. TakeWeapon swaps the held Weapon after checking the Inventory and
 * WeaponAsset. The Attake overloads drive that weapon through Weapon.SingleAttack, or send a
 * MagicAttack through a two-step cast. Strikes set Animator flags and schedule their resets with
 * Invoke, so the timing comes from the constants below. Setting AimTargetPos turns on aiming,
 * which feeds both the weapon's aim and the choice of a magic target. _casting links a cast to its
 * delayed throw, and TakeWeapon clears it, so a pending throw after a weapon swap is dropped.
 */
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    /// <summary>
    /// The character's weapons and fighting. The stand-in Animator raises no clip events, so the
    /// attack code does what the clips would: it raises KickHand during a strike, and the magic
    /// cast's OnCreateMagicBall and OnThrowMagicBall.
    /// </summary>
    public partial class GTAThirdPersonCharacter
    {
        /// <summary>
        /// Seconds that KickHand stays set after a strike before CombatEndStrike clears it.
        /// </summary>
        private const float _combatStrikeTime = 0.3f;
        /// <summary>
        /// Seconds between the ball appearing in the hand and its throw.
        /// </summary>
        private const float _combatThrowTime = 0.5f;
        /// <summary>
        /// World units that a dodge step moves the character.
        /// </summary>
        private const float _combatStepLength = 0.5f;

        private Vector3 _aimTargetPos;
        /// <summary>
        /// Only ever set to true here, so once an aim is given it stays on.
        /// </summary>
        private bool _aimed;
        /// <summary>
        /// True from a cast until its throw; it blocks a second cast in between.
        /// </summary>
        private bool _casting;

        public Vector3 AimTargetPos
        {
            get { return _aimTargetPos; }
            set
            {
                _aimTargetPos = value;
                _aimed = true;
            }
        }

        /// <summary>
        /// Puts the weapon from the Inventory into the hand; noWeapon is unarmed.
        /// </summary>
        public void TakeWeapon(Weapon.WeaponID id)
        {
            Inventory inventory = GetComponent<Inventory>();
            // Any weapon but noWeapon must be in the Inventory, so without an Inventory only
            // unarmed can be taken.
            if (id != Weapon.WeaponID.noWeapon && (!inventory || !inventory.HasWeapon(id)))
            {
                return;
            }
            // Taking the held weapon again keeps the same instance and its attack state.
            if (currentWeapon && currentWeapon.weaponID == id)
            {
                return;
            }
            Weapon prefab = WeaponAsset.Instance ? WeaponAsset.Instance.GetWeapon(id) : null;
            // A missing prefab is allowed only for noWeapon, which gets an empty Weapon below.
            if (!prefab && id != Weapon.WeaponID.noWeapon)
            {
                return;
            }
            if (currentWeapon)
            {
                currentWeapon.StopAttack();
                Destroy(currentWeapon.gameObject);
            }
            Animator animator = GetComponent<Animator>();
            Transform hand = animator ? animator.GetBoneTransform(HumanBodyBones.RightHand) : null;
            currentWeapon = prefab ? Instantiate(prefab) : new GameObject("noWeapon").AddComponent<Weapon>();
            // Without a right-hand bone the weapon sits on the character's root at a fixed local
            // offset.
            currentWeapon.transform.SetParent(hand ? hand : transform, false);
            currentWeapon.transform.localPosition = hand ? Vector3.zero : new Vector3(0.3f, 1.3f, 0.3f);
            currentWeapon.transform.localRotation = Quaternion.identity;
            // Cancels a pending cast: the delayed throw checks this flag and returns.
            _casting = false;
            if (animator)
            {
                // The animator receives the enum's numeric value, for example 13 for pistol.
                animator.SetFloat("WeaponID", (float)id);
            }
        }

        /// <summary>
        /// Fires the held weapon at AimTargetPos (along the facing until an aim is set).
        /// </summary>
        public void Attake()
        {
            if (!currentWeapon)
            {
                return;
            }
            // Until an AimTargetPos is set, the weapon keeps its own aim, which by default is the
            // holder's forward.
            if (_aimed)
            {
                currentWeapon.Aim(_aimTargetPos);
            }
            // Magic never goes through SingleAttack here; it uses the timed cast instead.
            if (currentWeapon is MagicAttack)
            {
                CombatCastMagicBall();
                return;
            }
            // A zero delay fires at once, still limited by the weapon's attackInterval.
            currentWeapon.SingleAttack(0f);
        }

        /// <summary>
        /// 1 strikes with the held weapon, 0 only takes the fight stance.
        /// </summary>
        public void Attake(int strike)
        {
            Animator animator = GetComponent<Animator>();
            if (animator)
            {
                animator.SetBool("Fight", true);
            }
            // Only 0 is treated as stance-only, so any other value, such as 2, strikes like 1.
            if (strike == 0 || !currentWeapon)
            {
                return;
            }
            if (currentWeapon is MagicAttack)
            {
                Attake();
                return;
            }
            // The strike turns to the current enemy when it is within reach.
            FightningController fight = GetComponent<FightningController>();
            // Turning before SingleAttack lets the enemy fall inside the forward cone that
            // Weapon.HitInReach requires.
            if (fight && fight.CurrentEnemy && Vector3.Distance(transform.position, fight.CurrentEnemy.transform.position) <= currentWeapon.range)
            {
                CombatFace(fight.CurrentEnemy.transform.position);
            }
            currentWeapon.SingleAttack(0f);
            // While KickHand is still set from an earlier strike, no new reset is scheduled, so
            // one reset 0.3 s after the first strike covers rapid strikes.
            if (animator && !animator.GetBool("KickHand"))
            {
                animator.SetBool("KickHand", true);
                Invoke("CombatEndStrike", _combatStrikeTime);
            }
        }

        /// <summary>
        /// Clears Fight and KickHand and stops an automatic's repeat fire; a CombatEndStrike still
        /// pending then only clears KickHand again.
        /// </summary>
        public void StopAttake()
        {
            Animator animator = GetComponent<Animator>();
            if (animator)
            {
                animator.SetBool("Fight", false);
                animator.SetBool("KickHand", false);
            }
            if (currentWeapon)
            {
                currentWeapon.StopAttack();
            }
        }

        public void KickingLeftLeg()
        {
            CombatKick("KickLeftLeg");
        }

        public void KickingRightLeg()
        {
            CombatKick("KickRightLeg");
        }

        public void Backward()
        {
            CombatStep("Backward", -transform.forward);
        }

        public void StepLeft()
        {
            CombatStep("StepLeft", -transform.right);
        }

        public void StepRight()
        {
            CombatStep("StepRight", transform.right);
        }

        private void CombatKick(string trigger)
        {
            Animator animator = GetComponent<Animator>();
            if (animator)
            {
                animator.SetTrigger(trigger);
            }
            // Kicks hit whether or not there is an animator: the nearest living destroyable in
            // front, within 1.2 units, takes 10 damage.
            Weapon.HitInReach(transform, 1.2f, 10f);
        }

        private void CombatStep(string trigger, Vector3 direction)
        {
            Animator animator = GetComponent<Animator>();
            if (animator)
            {
                animator.SetTrigger(trigger);
            }
            // Moves the transform directly, not through the Rigidbody velocity that Move and
            // LateUpdate set.
            transform.position += direction * _combatStepLength;
        }

        private void CombatEndStrike()
        {
            Animator animator = GetComponent<Animator>();
            if (animator)
            {
                animator.SetBool("KickHand", false);
            }
        }

        // The cast clip: the ball appears in the hand, and is thrown a moment later.
        private void CombatCastMagicBall()
        {
            Animator animator = GetComponent<Animator>();
            // Without ammo or either hand bone the attack does nothing and no ammo is spent.
            if (_casting || currentWeapon.WeaponAmmo <= 0 || !animator
                || !animator.GetBoneTransform(HumanBodyBones.RightHand) || !animator.GetBoneTransform(HumanBodyBones.LeftHand))
            {
                return;
            }
            // Going through WeaponAmmo means a held weapon draws from the Inventory's bullets.
            currentWeapon.WeaponAmmo = currentWeapon.WeaponAmmo - 1;
            _casting = true;
            // Plays a state on layer 2 named from CastType; for example, CastType 1 plays
            // MagicCast1.
            animator.Play("MagicCast" + animator.GetInteger("CastType"), 2);
            ((MagicAttack)currentWeapon).OnCreateMagicBall();
            Invoke("CombatThrowMagicBall", _combatThrowTime);
        }

        private void CombatThrowMagicBall()
        {
            MagicAttack magic = currentWeapon as MagicAttack;
            // Returns if TakeWeapon cancelled the cast or the held weapon is no longer magic.
            if (!_casting || !magic)
            {
                return;
            }
            _casting = false;
            // Without an aim the ball is thrown with a null target.
            CharLife target = _aimed ? CombatAimedCharLife() : null;
            if (target)
            {
                CombatFace(target.transform.position);
            }
            magic.OnThrowMagicBall(target);
        }

        // Turns about the vertical axis to face the point.
        private void CombatFace(Vector3 point)
        {
            // Flattening the point keeps the character upright.
            point.y = transform.position.y;
            transform.LookAt(point);
        }

        // The living character nearest the aim, if it stands there and has a spine to aim at.
        private CharLife CombatAimedCharLife()
        {
            CharLife target = null;
            // Only characters within 2 units of the aim point on the ground plane qualify, and the
            // nearest one wins.
            float best = 2f;
            foreach (CharLife charLife in CharLife.charlifes)
            {
                // Skips destroyed entries, the caster itself and dead characters.
                if (!charLife || charLife.transform == transform || charLife.CurrentHealth <= 0f)
                {
                    continue;
                }
                Animator animator = charLife.GetComponent<Animator>();
                Vector3 flat = charLife.transform.position - _aimTargetPos;
                flat.y = 0f;
                if (animator && animator.GetBoneTransform(HumanBodyBones.Spine) && flat.magnitude < best)
                {
                    best = flat.magnitude;
                    target = charLife;
                }
            }
            return target;
        }
    }
}
