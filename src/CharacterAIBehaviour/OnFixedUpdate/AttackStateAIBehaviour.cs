/*
 * Drives an AI character in the attack state, called every physics step. Every 0.1 s it may first
 * choose a close-range kick or dodge; then it checks the target and, if it is still valid,
 * refreshes the aimed bone, re-chooses weapons every 3 s, and either shoots from range or closes
 * in for melee. _attackTimeAvalible meters attacking: it drains while striking and refills while
 * paused, which gives bursts of about one second. Aim changes go through SetAimingTargetPos, which
 * takes at most one position per second.
 */
using UnityEngine;
using UnityEngine.AI;

namespace CharacterAIBehaviour.OnFixedUpdate
{
    public class AttackStateAIBehaviour : AIBehaviour
    {
        /// <summary>
        /// A value of 0.1 serves three purposes: the spin-motion interval in seconds, the minimum
        /// stamina needed to attack, and the aim spread as a fraction of distance.
        /// </summary>
        private const float _aimAccurancy = 0.1f;
        /// <summary>
        /// Looked up once in the constructor; if it is absent, no weapon is ever found by
        /// CheckWeapon or the melee search.
        /// </summary>
        private Inventory _inventar;
        
        /// <summary>
        /// A value of 1 s serves as both the starting attack budget and the grace period before
        /// leaving the state once the target is gone.
        /// </summary>
        private const float _attackTimeLimit = 1f;
        /// <summary>
        /// Attack budget: lowered by fixedDeltaTime per attacking step and clamped to -1 when it
        /// drops below zero, then raised while not attacking and reset to 1 once it reaches zero.
        /// </summary>
        private float _attackTimeAvalible = _attackTimeLimit;
        /// <summary>
        /// Melee strikes start within 1.2 units; ranged fire is allowed under 30 units.
        /// </summary>
        float meleeAttackDistance = 1.2f;
        float rangeAttackDistance = 30f;

        private float _distanceToTarget;
        /// <summary>
        /// Starts at 0, so the first update after the target checks already picks a weapon.
        /// </summary>
        private float _recalcParamsTimeStamp;
        /// <summary>
        /// Negative means no exit is pending; otherwise it holds the time after which the state
        /// reverts.
        /// </summary>
        private float _exitAttakeStateTimeStamp = -1;

        /// <summary>
        /// The bone to aim at and the target's CharLife are cached together and refreshed when the
        /// attack target changes.
        /// </summary>
        private Transform _targetForAttack;
        private CharLife _targetForAttackCharLife;
        
        /// <summary>
        /// Collects fixed time until the 0.1 s spin-motion check runs.
        /// </summary>
        float _spinMotionTimer = 0;
        private float _nextTimeAiming;
        /// <summary>
        /// Sets the follow speed for ranged weapons based on distance and facing, and returns true
        /// only when it set a speed, so the caller can apply its default otherwise.
        /// </summary>
        bool SpeedUpdate()
        {
            bool result = false;

            switch (_characterAI.CurrentState)
            {
                // чтобы не подошел ближе.
                case AICharacterState.Attack:

                    // The ragdoll helper is read from the attack target itself, unlike the
                    // spin-motion check in OnFixedUpdate, which uses CurrentRagdollHelper.
                    RagdollHelper ragdollHelper = _characterAI.AttackTarget.GetComponent<RagdollHelper>();
                    // Only ranged weapons pass: the empty-handed, bat, knife and molotov IDs are
                    // excluded.
                    if (_characterController && _characterAI.AttackTarget
                        && ragdollHelper && !ragdollHelper.ragdolled
                        && _characterController.currentWeapon.weaponID != Weapon.WeaponID.noWeapon
                        && _characterController.currentWeapon.weaponID != Weapon.WeaponID.baseBallMetalic
                        && _characterController.currentWeapon.weaponID != Weapon.WeaponID.baseBallRed
                        && _characterController.currentWeapon.weaponID != Weapon.WeaponID.baseBallWood
                        && _characterController.currentWeapon.weaponID != Weapon.WeaponID.knife
                        && _characterController.currentWeapon.weaponID != Weapon.WeaponID.molotov)
                    {
                        float distanceToTarget = Vector3.Distance(_characterAI.AttackTarget.position, _characterAI.transform.position);
                        // Close up and not facing the target (dot below 0.3), it moves at full
                        // speed to turn; when already facing, it creeps at 0.3 so it does not
                        // press closer.
                        if (distanceToTarget <= 0.9f)
                        {
                            Vector3 ownVsTargetDirNorm = (_characterAI.AttackTarget.position - _characterAI.transform.position).normalized;
                            float dotDirToTarget = Vector3.Dot(ownVsTargetDirNorm, _characterAI.transform.forward);
                            _characterAI.CurrentSpeed = dotDirToTarget < 0.3f ? 1f : 0.3f;
                            result = true;
                        }
                        else if (distanceToTarget > 1f && distanceToTarget <= 10f)
                        {
                            Vector3 ownVsTargetDirNorm = (_characterAI.AttackTarget.position - _characterAI.transform.position).normalized;
                            float dotDirToTarget = Vector3.Dot(ownVsTargetDirNorm, _characterAI.transform.forward);
                            // Between 1 and 10 units the facing threshold is 0.5; for example,
                            // with the target 60° off forward the dot is 0.5, which gives 0.3.
                            _characterAI.CurrentSpeed = dotDirToTarget < 0.5f ? 1f : 0.3f;
                            result = true;
                        }
                        else
                        {
                            // This branch covers distances over 10 units and the gap between 0.9
                            // and 1 unit.
                            _characterAI.CurrentSpeed = 1f;
                            result = true;
                        }
                    }
                    break;

                default:
                    break;
            }

            // False when the state is not Attack or the weapon is melee, empty or missing.
            return result;
        }

        private bool CanAttack
        {
            get
            {
                // The budget must be positive, stamina above 0.1, and the target not ragdolled.
                return (_attackTimeAvalible > 0) && (_characterController.staminaParam > _aimAccurancy) && !TargetPlayerIsRagDolled();
            }
        }

        void TakeBestRangedWeapon()
        {
            // A ranged weapon that still has ammo is kept, and no search runs.
            if (_characterController.currentWeapon is RangedWeapon && _characterController.currentWeapon.WeaponAmmo > 0)
            {
                return;
            }
            // Priority runs fireBall1 to fireBall5, then automatic, shotgun, pistol, rocketgun;
            // the first one held with bullets wins.
            Weapon.WeaponID bestRangedWeaponID = Weapon.WeaponID.noWeapon;
            if (bestRangedWeaponID == Weapon.WeaponID.noWeapon)
            {
                bestRangedWeaponID = CheckWeapon(Weapon.WeaponID.fireBall1);
            }
            if (bestRangedWeaponID == Weapon.WeaponID.noWeapon)
            {
                bestRangedWeaponID = CheckWeapon(Weapon.WeaponID.fireBall2);
            }
            if (bestRangedWeaponID == Weapon.WeaponID.noWeapon)
            {
                bestRangedWeaponID = CheckWeapon(Weapon.WeaponID.fireBall3);
            }
            if (bestRangedWeaponID == Weapon.WeaponID.noWeapon)
            {
                bestRangedWeaponID = CheckWeapon(Weapon.WeaponID.fireBall4);
            }
            if (bestRangedWeaponID == Weapon.WeaponID.noWeapon)
            {
                bestRangedWeaponID = CheckWeapon(Weapon.WeaponID.fireBall5);
            }
            if (bestRangedWeaponID == Weapon.WeaponID.noWeapon)
            {
                bestRangedWeaponID = CheckWeapon(Weapon.WeaponID.automatic);
            }
            if (bestRangedWeaponID == Weapon.WeaponID.noWeapon)
            {
                bestRangedWeaponID = CheckWeapon(Weapon.WeaponID.shotgun);
            }
            if (bestRangedWeaponID == Weapon.WeaponID.noWeapon)
            {
                bestRangedWeaponID = CheckWeapon(Weapon.WeaponID.pistol);
            }
            if (bestRangedWeaponID == Weapon.WeaponID.noWeapon)
            {
                bestRangedWeaponID = CheckWeapon(Weapon.WeaponID.rocketgun);
            }

            if (bestRangedWeaponID != Weapon.WeaponID.noWeapon)
            {
                // The switch happens only when some weapon is currently equipped and it is a
                // different one.
                if (_characterController.currentWeapon && _characterController.currentWeapon.weaponID != bestRangedWeaponID)
                {
                    _characterController.TakeWeapon(bestRangedWeaponID);
                }
            }
            else
            {
                // With no ranged weapon that has bullets, it falls back to melee.
                TakeBestMeeleeWeapon();
            }
        }

        Weapon.WeaponID CheckWeapon(Weapon.WeaponID weapon)
        {
            // Needs the inventory, the weapon in it, and at least one bullet for it.
            if (_inventar && _inventar.HasWeapon(weapon) && _inventar.BulletsCount(weapon) > 0)
            {
                return weapon;
            }
            return Weapon.WeaponID.noWeapon;
        }

        void TakeBestMeeleeWeapon()
        {
            // Later checks overwrite earlier ones, so the priority rises from knife to red bat,
            // wood bat and metal bat; with none held, noWeapon is taken, which empties the hands.
            Weapon.WeaponID bestMeleeWeaponID = Weapon.WeaponID.noWeapon;
            if (_inventar && _inventar.HasWeapon(Weapon.WeaponID.knife))
	        {
                bestMeleeWeaponID = Weapon.WeaponID.knife;
	        }

            if (_inventar && _inventar.HasWeapon(Weapon.WeaponID.baseBallRed))
            {
                bestMeleeWeaponID = Weapon.WeaponID.baseBallRed;
            }
            if (_inventar && _inventar.HasWeapon(Weapon.WeaponID.baseBallWood))
            {
                bestMeleeWeaponID = Weapon.WeaponID.baseBallWood;
            }
            if (_inventar && _inventar.HasWeapon(Weapon.WeaponID.baseBallMetalic))
            {
                bestMeleeWeaponID = Weapon.WeaponID.baseBallMetalic;
            }
            
            // As with ranged weapons, no switch is made while nothing is equipped.
            if (_characterController.currentWeapon && _characterController.currentWeapon.weaponID != bestMeleeWeaponID)
            {
                _characterController.TakeWeapon(bestMeleeWeaponID);
            }
        }

        public AttackStateAIBehaviour(AICharacter character) : base(character) 
        {
            _inventar = _characterAI.transform.GetComponent<Inventory>();
        }

        /// <summary>
        /// Each step runs in three parts: the 0.1 s close-range move, the target-validity and exit
        /// timer, then weapon use and movement toward the target.
        /// </summary>
        public override void OnFixedUpdate()
        {
            _spinMotionTimer += Time.fixedDeltaTime;
            // The timer resets to zero, so this block fires about ten times a second regardless of
            // the fixed step size.
            if (_spinMotionTimer >= _aimAccurancy)
            {
                _spinMotionTimer = 0f;

                switch (_characterAI.CurrentState)
                {
                    case AICharacterState.Attack:
                        if (_characterAI.AttackTarget == null)
                        {
                            return;
                        }
                        //Spin Motion
                        RagdollHelper ragdollHelper = _characterAI.CurrentRagdollHelper;
                        // Close moves apply only while holding a ranged weapon and not ragdolled.
                        if (_characterController && _characterAI.AttackTarget
                            && ragdollHelper && !ragdollHelper.ragdolled
                            && _characterController.currentWeapon
                            && _characterController.currentWeapon.weaponID != Weapon.WeaponID.noWeapon
                            && _characterController.currentWeapon.weaponID != Weapon.WeaponID.baseBallMetalic
                            && _characterController.currentWeapon.weaponID != Weapon.WeaponID.baseBallRed
                            && _characterController.currentWeapon.weaponID != Weapon.WeaponID.baseBallWood
                            && _characterController.currentWeapon.weaponID != Weapon.WeaponID.knife
                            && _characterController.currentWeapon.weaponID != Weapon.WeaponID.molotov)
                        {
                            float distanceToTarget = Vector3.Distance(_characterAI.AttackTarget.position, _characterAI.transform.position);
                            // At under 0.9 units, a target almost straight ahead (dot above 0.8,
                            // about 37° or less) gets a kick; any other direction makes the
                            // character back off or sidestep.
                            if (distanceToTarget < 0.9f)
                            {
                                Vector3 ownVsTargetDirNorm = (_characterAI.AttackTarget.position - _characterAI.transform.position).normalized;
                                float dotDirToTarget = Vector3.Dot(ownVsTargetDirNorm, _characterAI.transform.forward);
                                if (dotDirToTarget > 0.8f && dotDirToTarget < 1f)
                                {
                                    // The int Range gives 1 to 99, so values 51–99 (49 of 99) kick
                                    // with the left leg and 1–50 with the right.
                                    int randomTypeOfKickingLeg = Random.Range(1, 100);
                                    if (randomTypeOfKickingLeg > 50)
                                    {
                                        _characterController.KickingLeftLeg();
                                    }
                                    else
                                    {
                                        _characterController.KickingRightLeg();
                                    }
                                }
                                else
                                {
                                    // Backward for values below 0.5, step left for 0.5 to 0.75,
                                    // step right for the rest: a 50/25/25 split.
                                    float SpinMotionChance = Random.value;
                                    if (SpinMotionChance < 0.5f)
                                    {
                                        _characterController.Backward();
                                    }
                                    else if (SpinMotionChance < 0.75f)
                                    {
                                        _characterController.StepLeft();
                                    }
                                    else
                                    {
                                        _characterController.StepRight();
                                    }
                                }
                            }
                        }
                        break;

                    default:
                        break;
                }
            }

            // When the target is lost, disabled or dead (by the CharLife cached for it, not one left
            // from an earlier target), attacking stops at once. The state reverts only after a
            // further 1 s grace period, and weapons are holstered. A valid target resets the timer.
            if ((_characterAI.AttackTarget == null) || 
                (_characterAI.AttackTarget.gameObject.activeInHierarchy == false) || 
                ((_targetForAttackCharLife != null) && (_targetForAttackCharLife.transform == _characterAI.AttackTarget) && (_targetForAttackCharLife.CurrentHealth <= 0.0f)))
            {
                if (_exitAttakeStateTimeStamp < 0f)
                {
                    _exitAttakeStateTimeStamp = Time.time + _attackTimeLimit;
                    _targetForAttack = null;
                    _characterController.StopAttake();
                }
                else if (Time.time > _exitAttakeStateTimeStamp)
                {
                    _characterAI.ChangeState(_characterAI.PreviousState);
                    _characterController.TakeWeapon(Weapon.WeaponID.noWeapon);
                }
                return;
            }
            else
            {
                _exitAttakeStateTimeStamp = -1f;
            }
            
            // Distance is measured to the target root; the aim point below uses the cached bone.
            _distanceToTarget = (_transform.position - _characterAI.AttackTarget.position).magnitude;

            // Aims at the spine bone of animated targets, looked up again when the attack target
            // changes. CharLife is cached with it, so the death check above uses this same lookup.
            if (_targetForAttack == null || (_targetForAttack.gameObject.activeInHierarchy == false) || !_targetForAttack.IsChildOf(_characterAI.AttackTarget))
            {
                _targetForAttack = RecalcTargetForAttack(_characterAI.AttackTarget);
                _targetForAttackCharLife = _characterAI.AttackTarget.GetComponent<CharLife>();
            }

            // The weapon choice is re-evaluated every 3 s, not every step.
            if (Time.time > _recalcParamsTimeStamp)
            {
                TakeBestRangedWeapon();
                _recalcParamsTimeStamp = Time.time + 3f;
            }
            // A ranged weapon shoots and keeps distance; anything else walks up and strikes.
            if (_characterController.currentWeapon is RangedWeapon)
            {                
                if (_distanceToTarget < rangeAttackDistance)
                {
                    Vector3 aimPos = _transform.InverseTransformPoint(_characterAI.AttackTarget.position);
                    // The target must be in front: a normalized local z above 0.3 means within
                    // about 72.5° of forward.
                    if (aimPos.normalized.z > 0.3f)
                    {
                        if (CanAttack)
                        {
                            // While attacking, the budget drains; for example, with a 0.02 s step
                            // it takes about 50 steps to go from 1 to below 0, and then it is held
                            // at -1.
                            _characterController.Attake();
                            _attackTimeAvalible -= Time.fixedDeltaTime;
                            if (_attackTimeAvalible < 0) { _attackTimeAvalible = -1; }
                        }
                        else
                        {
                            // While paused, it refills from -1 and jumps back to 1 once it reaches
                            // zero, so a pause lasts about as long as a burst.
                            _attackTimeAvalible += Time.fixedDeltaTime;
                            if (_attackTimeAvalible >= 0) { _attackTimeAvalible = 1; }
                            _characterController.StopAttake();
                        }

                        float distanceToTargetForAttack = Vector3.Distance(_transform.position, _targetForAttack.position);
                        // The aim is jittered on world X and Z by up to ±10% of distance; at 20
                        // units the point can shift up to 2 units on each axis.
                        SetAimingTargetPos(_targetForAttack.position + Vector3.right * Random.Range(-_aimAccurancy, _aimAccurancy) * distanceToTargetForAttack +
                                                                        Vector3.forward * Random.Range(-_aimAccurancy, _aimAccurancy) * distanceToTargetForAttack);
                    }
                    else
                    {
                        // With the target behind, it aims 3 units straight ahead and holds fire.
                        SetAimingTargetPos(_transform.position + _transform.forward * 3);
                        _characterController.StopAttake();
                    }
                    _characterAI.FollowPoint = _characterAI.AttackTarget.position;
                    // When SpeedUpdate set no speed, it moves slowly by default and runs only when
                    // far away.
                    if (!SpeedUpdate())
                    {
                        _characterAI.CurrentSpeed = 0.2f;
                        // With a 30-unit range the ratio is 0.3, so the limits are 4.5 and 22.5
                        // units; at 25 units the speed becomes 1.0.
                        float ratio = rangeAttackDistance / 100.0f;
                        if (_distanceToTarget < ratio * 15f)
                        {
                            _characterAI.CurrentSpeed = 0.2f;
                        }
                        if (_distanceToTarget > ratio * 75f)
                        {
                            _characterAI.CurrentSpeed = 1.0f;
                        }
                    }
                }
                else
                {
                    // Beyond range it stops firing and runs toward the target.
                    SetAimingTargetPos(_transform.position + _transform.forward * 3);
                    _characterController.StopAttake();
                    _characterAI.FollowPoint = _characterAI.AttackTarget.position;
                    _characterAI.CurrentSpeed = _characterAI.runSpeed;
                }
            }
            else
            {
                // In melee the target position is always followed, whether striking or closing in.
                _characterAI.FollowPoint = _characterAI.AttackTarget.position;
                if (_distanceToTarget < meleeAttackDistance)
                {
                    if (_characterAI.AttackTarget.CompareTag("Player"))
                    {
                        // Against the player, a character that FightningController does not list
                        // as an active enemy halts and switches to its fight animation without
                        // striking.
                        if (!FightningController.Instance.IsActiveEnemy(_characterController))
                        {
                            _characterAI.CurrentSpeed = 0;
                            _characterController.Attake(0);
                            _characterController.GetComponent<Animator>().SetBool("SwitchToFight", true);
                            return;
                        }
                    }
                    _characterAI.CurrentSpeed = 0.2f;
                    if (CanAttack)
                    {
                        // Attake(1) strikes and Attake(0) stops, on the same budget cycle as
                        // ranged fire.
                        _characterController.Attake(1);
                        _attackTimeAvalible -= Time.fixedDeltaTime;
                        if (_attackTimeAvalible < 0) { _attackTimeAvalible = -1; }
                    }
                    else
                    {
                        _attackTimeAvalible += Time.fixedDeltaTime;
                        if (_attackTimeAvalible >= 0) { _attackTimeAvalible = 1; }
                        _characterController.Attake(0);
                    }
                }
                else
                {
                    // Out of reach, it runs, stops striking and leaves the fight animation.
                    _characterAI.CurrentSpeed = _characterAI.runSpeed;
                    _characterController.Attake(0);
                    _characterController.GetComponent<Animator>().SetBool("SwitchToFight", false);
                }
            }
        }

        private void SetAimingTargetPos(Vector3 position)
        {
            // Calls made within a second of the last accepted one are dropped, not queued.
            if (Time.time < _nextTimeAiming)
            {
                return;
            }
            _nextTimeAiming = Time.time + 1.0f;
            _characterController.AimTargetPos = position;
        }

        private bool TargetPlayerIsRagDolled()
        {
            Transform target = _characterAI.AttackTarget;
            if (target != null)
            {
                // A target with no RagdollHelper is treated as never ragdolled.
                if (!target.GetComponent<RagdollHelper>())
                {
                    return false;
                }
                else
                {
                    return target.GetComponent<RagdollHelper>().ragdolled;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the spine bone when an Animator maps one; non-humanoid rigs have none, so the target
        /// itself is used.
        /// </summary>
        private Transform RecalcTargetForAttack(Transform target)
        {
            // GetBoneTransform is called twice: once to test and once to return.
            Animator aiTargetAnimator = target.GetComponent<Animator>();
            if (aiTargetAnimator && aiTargetAnimator.GetBoneTransform(HumanBodyBones.Spine))
            {
                return aiTargetAnimator.GetBoneTransform(HumanBodyBones.Spine);
            }
            else
            {
                return target;
            }
        }
    }
}
