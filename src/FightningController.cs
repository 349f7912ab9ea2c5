/*
 * Keeps a list of the characters fighting the character it sits on and picks one as the current
 * enemy. Damage events add enemies; death events and each FixedUpdate remove dead, destroyed or
 * distant ones. When no current enemy is set, the nearest remaining one is chosen. AI characters
 * register through AddEnemy, and IsActiveEnemy limits how many count as active. The static
 * Instance returns the first FightningController found in the scene and caches it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class FightningController : MonoBehaviour
{
    private Transform _transform;
    
    private GTAThirdPersonCharacter _tpc;
    private CharLife _charLife;

    [SerializeField]
    private float _farDistance;
    [SerializeField]
    private float _nearDistance;
    [SerializeField]
    private float _maxActiveEnemies;

    private bool _possibleTarget;
    private GTAThirdPersonCharacter _currentEnemy;

    private static FightningController _instance;
    
    private List<GTAThirdPersonCharacter> _enemies = new List<GTAThirdPersonCharacter>();

    public float MaxActiveEnemies
    {
        get { return _maxActiveEnemies; }
    }

    public bool PossibleTarget
    {
        get { return _possibleTarget; }
    }

    public List<GTAThirdPersonCharacter> Enemies
    {
        get { return _enemies; }
    }

    public GTAThirdPersonCharacter CurrentEnemy
    {
        get { return _currentEnemy; }
    }

    public static FightningController Instance
    {
        get { 
            if (_instance == null)
            {
                _instance = FindObjectOfType<FightningController>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        InitialiazeComponents();
        SubscribeOnEvents();
    }

    private void FixedUpdate()
    {
        // This check runs every step, before the empty-list return. It looks for any other living
        // character within 2 units that has no CharSitInCarController.
        _possibleTarget = FindPossibleTarget();

        if (_enemies.Count == 0)
        {
            return;
        }

        // The list is pruned before a new current enemy is picked, so a removed enemy cannot be
        // chosen.
        CheckEnemiesList();

        if (_currentEnemy == null)
        {
            _currentEnemy = GetNearEnemy();
        }
    }

    private void OnDestroy()
    {
        UnsubscribeFromEvents();
    }

    private void InitialiazeComponents()
    {
        _transform = transform;

        _tpc = GetComponent<GTAThirdPersonCharacter>();
        _charLife = GetComponent<CharLife>();
    }

    private void SubscribeOnEvents()
    {
        NPCEventMaster.Instance.OnNPCDied += OnNPCDied;
        NPCEventMaster.Instance.OnNPCDamaged += OnNPCDamaged;
    }

    private void UnsubscribeFromEvents()
    {
        if (NPCEventMaster.Instance != null)
        {
            NPCEventMaster.Instance.OnNPCDied -= OnNPCDied;
            NPCEventMaster.Instance.OnNPCDamaged -= OnNPCDamaged;
        }
    }

    private void OnNPCDamaged(CharLife charLife, GameObject source)
    {
        GTAThirdPersonCharacter attacker = source.GetComponentInParent<GTAThirdPersonCharacter>();

        if (attacker)
        {
            // When this character lands a hit, the victim becomes an enemy and the current enemy
            // at once. When this character is hit, the attacker is only added, and the current
            // enemy stays as it was.
            if (attacker == _tpc)
            {
                GTAThirdPersonCharacter target = charLife.GetComponent<GTAThirdPersonCharacter>();

                if (target)
                {
                    AddEnemy(target);
                    _currentEnemy = target;
                }
            }
            else if (charLife == _charLife)
            {
                AddEnemy(attacker);
            }
        }
    }

    private void OnNPCDied(CharLife obj)
    {
        GTAThirdPersonCharacter tpc = obj.GetComponent<GTAThirdPersonCharacter>();

        if (tpc)
        {
            GTAThirdPersonCharacter enemy = _enemies.Find(x => x.GetInstanceID() == tpc.GetInstanceID());

            if (enemy)
            {
                RemoveEnemy(enemy);

                if (_currentEnemy == tpc)
                {
                    _currentEnemy = null;
                }
            }
        }
    }

    /// <summary>
    /// As a side effect, this sorts _enemies itself nearest first, and returns the first entry.
    /// </summary>
    private GTAThirdPersonCharacter GetNearEnemy()
    {
        if (_enemies.Count == 0)
        {
            return null;
        }

        if (_enemies.Count == 1)
        {
            return _enemies[0];
        }

        GTAThirdPersonCharacter[] sortedEnemies = _enemies.ToArray();
        SortEnemiesByDistance(sortedEnemies);
        _enemies.Clear();
        _enemies.AddRange(sortedEnemies);

        return _enemies[0] != null ? _enemies[0] : null;
    }

    private void CheckEnemiesList()
    {
        for (int i = 0; i < _enemies.Count; i++)
        {
            if (_enemies[i] == null)
            {
                _enemies.RemoveAt(i);
                continue;
            }
            
            // Enemies farther than _farDistance drop out, and the current enemy is cleared if it
            // was one of them.
            if (Vector3.Distance(transform.position, _enemies[i].transform.position) > _farDistance)
            {
                if (_enemies[i] == _currentEnemy)
                {
                    _currentEnemy = null;
                }
                _enemies.RemoveAt(i);
            }
        }
    }

    private void SortEnemiesByDistance(GTAThirdPersonCharacter[] tArray)
    {
        System.Array.Sort(tArray, (x, y) =>
        {
            // Null entries compare equal to everything.
            if (x == null || y == null)
            {
                return 0;
            }
            
            float distX = Vector3.Distance(_transform.position, x.transform.position);
            float distY = Vector3.Distance(_transform.position, y.transform.position);

            if (distX > distY)
            {
                return 1;
            }
            if (distX < distY)
            {
                return -1;
            }
            
            return 0;
        });
    }

    /// <summary>
    /// Re-sorts the list in place by distance. For example, with a limit of 2 and enemies sorted A,
    /// B, C, C is at index 2 and is not active. A character not in the list counts as active.
    /// </summary>
    public bool IsActiveEnemy(GTAThirdPersonCharacter tpc)
    {
        GTAThirdPersonCharacter[] sortedEnemies = _enemies.ToArray();
        SortEnemiesByDistance(sortedEnemies);
        _enemies.Clear();
        _enemies.AddRange(sortedEnemies);
        
        GTAThirdPersonCharacter enemy = _enemies.Find(x => x.GetInstanceID() == tpc.GetInstanceID());

        if (enemy != null)
        {
            return _enemies.IndexOf(enemy) < _maxActiveEnemies;
        }
        
        return true;
    }

    public void AddEnemy(GTAThirdPersonCharacter tpc)
    {
        // Matching by instance ID keeps each character in the list at most once.
        GTAThirdPersonCharacter enemy = _enemies.Find(x => x.GetInstanceID() == tpc.GetInstanceID());

        if (!enemy)
        {
            _enemies.Add(tpc);
        }
    }
    
    public void RemoveEnemy(GTAThirdPersonCharacter tpc)
    {
        _enemies.Remove(tpc);
    }

    public void SetCurrentEnemy(GTAThirdPersonCharacter tpc)
    {
        _currentEnemy = tpc;
    }

    private bool FindPossibleTarget()
    {
        foreach (CharLife charLife in CharLife.charlifes)
        {
            if (Vector3.Distance(transform.position, charLife.transform.position) < 2 && _charLife != charLife && !charLife.GetComponent<CharSitInCarController>() && charLife.CurrentHealth > 0)
            {
                return true;
            }
        }

        return false;
    }
}
