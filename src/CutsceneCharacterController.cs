/*
 * Drives a scripted character. The nav mesh agent moves it, and Update passes the agent's speed to
 * the animator. The weapon sits on a hand bone, can be fired, stopped or swapped, and is stepped
 * once per physics tick in LateUpdate.
 */
using UnityEngine;
using UnityEngine.AI;

public class CutsceneCharacterController : MonoBehaviour
{
    NavMeshAgent navMeshAgent;
    Animator animator;
    public Weapon currentWeapon;
    public Transform boneForWeapon;

    float lastFixedTime = 0;
    RagdollHelper m_ragdolThis;
    int _hashForward;

    void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        m_ragdolThis = GetComponent<RagdollHelper>();

        // With no bone set in the Inspector, the weapon goes on the humanoid right hand.
        if (boneForWeapon == null)
        {
            boneForWeapon = animator.GetBoneTransform(HumanBodyBones.RightHand);
        }

        // Root motion is off, so only the nav mesh agent moves the transform and the animation
        // just follows its speed.
        animator.applyRootMotion = false;
        _hashForward = Animator.StringToHash("Forward");
    }
    public void SetDestination(Vector3 target)
    {
        navMeshAgent.SetDestination(target);
    }
    public void Aim(Vector3 target)
    {
        // Keeping the character's own height makes it turn only around the vertical axis: at y 0,
        // target (3, 5, 4) becomes (3, 0, 4).
        Vector3 correctedTarget = new Vector3(target.x, transform.position.y, target.z);
        transform.LookAt(correctedTarget);
    }
    public void Stop()
    {
        navMeshAgent.Stop();
    }
    void Update()
    {
        animator.SetFloat(_hashForward, navMeshAgent.velocity.magnitude);
    }
    void LateUpdate()
    {
        // Time.fixedTime only advances after a physics step, so the weapon is stepped at most once
        // per step, and only while a RagdollHelper is present and not ragdolled.
        if(Time.fixedTime > lastFixedTime)
        {
            lastFixedTime = Time.fixedTime;
            if(m_ragdolThis && !m_ragdolThis.ragdolled && currentWeapon)
            {
                currentWeapon.ManualUpdate(Time.fixedDeltaTime);
            }
        }
    }

    public void Shoot()
    {
        if (currentWeapon)
        {
            // Ammo is reset before every shot, so earlier shots never use it up.
            currentWeapon.WeaponAmmo = 99;
            currentWeapon.SingleAttack(0f);
        }
    }
    public void StopShooting()
    {
        if (currentWeapon)
        {
            currentWeapon.StopAttack();
        }
    }

    public void SetCurrentWeapon(Weapon.WeaponID weapon)
    {
        if (currentWeapon)
        {
            Destroy(currentWeapon.gameObject);
        }

        Weapon weaponPrefab = WeaponAsset.Instance.GetWeapon(weapon);
        GameObject newWeapon = Instantiate(weaponPrefab.gameObject);
        currentWeapon = newWeapon.GetComponent<Weapon>();
        currentWeapon.transform.SetParent(boneForWeapon);
        currentWeapon.transform.localPosition = Vector3.zero;
        currentWeapon.transform.localRotation = new Quaternion();
        animator.SetFloat("WeaponID", (float)currentWeapon.weaponID);
    }
}
