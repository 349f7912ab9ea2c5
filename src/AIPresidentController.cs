/*
 * Runs a fleeing NPC guarded by spawned defenders. Start spawns the defenders and finds the hero,
 * FixedUpdate steers toward target_pos every physics step, and about once per interval it decides
 * whether to flee. A target_pos of Vector3.zero means "no target": the character stops, and it is
 * only then that a new flight point is chosen. Fleeing also orders every defender to attack the
 * hero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class AIPresidentController : MonoBehaviour
{
    private Transform mainHero;
    public GameObject defenderPrefab;
    public int numberOfDefenders;
    /// <summary>
    /// Filled once by InstantiateDefenders; entries are null for spawned prefabs that lack an
    /// AICharacter.
    /// </summary>
    List<AICharacter> defendersAIs;

    public float scareDistance;
    float interval = 1f;
    float speed = 0.3f;
    /// <summary>
    /// Counts physics time up to interval; the flee check runs when it reaches interval and then
    /// restarts from zero.
    /// </summary>
    float checkTimer;
    Vector3 target_pos;

    /// <summary>
    /// Distance of the first flight point; random retries use 20% to 100% of it (5 to 25 units).
    /// </summary>
    float new_target_dist = 25;

    public GTAThirdPersonCharacter character { get; private set; }
    public bool fighting_mode_ai = false;
    public Transform target_for_attake;
    /// <summary>
    /// Read-only view of the public field above; both always give the same value.
    /// </summary>
    public bool Fighting_mode_ai => fighting_mode_ai;

    void Start()
    {
        speed = 0.3f;
        character = GetComponent<GTAThirdPersonCharacter>();
        target_pos = Vector3.zero;
        // Starts each instance at a random point in the first interval so several of them don't
        // all check on the same step.
        checkTimer = interval * Random.value;
        mainHero = CharParameters_Kostil.inst.gameObject.transform;
        InstantiateDefenders();
    }
    public void SetTarget(Transform t)
    {
        // Copies the position once; the character goes to where the transform was, not where it
        // moves later.
        target_pos = t.position;
    }
    public void SetTarget(Vector3 t)
    {
        target_pos = t;
    }

    void FixedUpdate()
    {
        if (character)
        {
            if (target_pos != Vector3.zero)
            {
                Vector3 dir = target_pos - transform.position;
                dir.y = 0;
                // With speed 0.3, the move vector has length 0.45 within 1.5 units of the target
                // and 0.9 farther away.
                if (dir.magnitude < 1.5f)
                {
                    character.Move(dir.normalized * speed * 1.5f, false, false);
                }
                else{
                    character.Move(dir.normalized * speed * 3, false, false);
                }
            }
            else
            {
                character.Move(Vector3.zero, false, false);
            }

        }

        checkTimer += Time.fixedDeltaTime;

        if (checkTimer < interval)
            return;

        checkTimer = 0;
        Vector3 toTarget = target_pos - transform.position;

        // Arrival is decided here, once per interval, within 1 unit, so the character can creep
        // near the target for up to a second at reduced speed.
        if (toTarget.magnitude < 1f)
            target_pos = Vector3.zero;
        if (target_pos == Vector3.zero)
        {
            if ((mainHero.transform.position - transform.position).magnitude < scareDistance)
            {
                SetAttackForDefenders();
                // The first try is straight away from the hero; the direction is not flattened, so
                // height differences tilt it.
                target_pos = GetWayPoint((-mainHero.transform.position + transform.position).normalized, new_target_dist);
                int c = 0;
                // Up to 10 random horizontal retries; if all fail, target_pos stays zero and the
                // next check tries again.
                while (target_pos == Vector3.zero && c < 10)
                {
                    c += 1;
                    target_pos = GetWayPoint(new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f)).normalized, new_target_dist * Random.Range(0.2f, 1f));
                }


            }
        }



    }

    /// <summary>
    /// Returns a ground point dist away along dir, or Vector3.zero if anything lies in the way at 1
    /// unit above the feet, or if the ground below that end point is not within 2 units of the ray
    /// start height or does not belong to an object whose root is named "Terrain".
    /// </summary>
    Vector3 GetWayPoint(Vector3 dir, float dist = 20)
    {
        if (!Physics.Raycast(transform.position + Vector3.up, dir, dist))
        {

            if (Physics.Raycast(transform.position + Vector3.up + (dir * dist), Vector3.down, out RaycastHit hitInfo, 2f))
            {
                if (hitInfo.collider.transform.root.name == "Terrain")
                {
                    return hitInfo.point;
                }
            }
        }
        return Vector3.zero;
    }
    void SetAttackForDefenders()
    {
        foreach (var i in defendersAIs)
            i.Attack(mainHero);
    }
    void InstantiateDefenders()
    {
        defendersAIs = new List<AICharacter>();
        for (int i = 0; i < numberOfDefenders; i++)
        {
            // The int overload of Random.Range excludes the upper bound, so offsets are whole
            // units from -5 to 4 on x and z.
            Vector3 p = transform.position + new Vector3(Random.Range(-5, 5), 0, Random.Range(-5, 5));
            GameObject go = Instantiate(defenderPrefab, p, new Quaternion());
            defendersAIs.Add(go.GetComponent<AICharacter>());
        }

    }
}
