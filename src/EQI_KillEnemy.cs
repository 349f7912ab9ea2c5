/*
 * Spawns enemies around itself once the Player comes within 100 units, orders them to attack when
 * the player is within 20, and ends as a success when its list of spawned enemies empties. Update
 * does its work at most once per second. Before the spawn the object carries a red map marker,
 * which is removed at spawn time. Each spawned enemy gets a red arrow and a red map marker, and
 * any left alive are destroyed 3 seconds after this step is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;


public class EQI_KillEnemy : EventQuestItem
{
	[SerializeField]
	private List<EnemyItem> _enemies;

	[SerializeField]
	private float _spawnRange = 3f;

	[SerializeField]
	private bool _ifKillAllFinish = true;
	/// <summary>
	/// Stays null until SpawnBots runs; CountEnemes and Update branch on that.
	/// </summary>
	private List<Transform> _enems;
	private Transform _player;
	private bool _init;
	/// <summary>
	/// _tStamp starts at 0, so Update does nothing during the first second of game time.
	/// </summary>
	private float _tStamp, _intrv = 1f;
	/// <summary>
	/// True until the player first comes within 100 units, so the spawn happens only once.
	/// </summary>
	private bool _waitMainCharacters = true;

	[SerializeField]
	public UnityEngine.Events.UnityEvent _OnSpawnAllEnemies;

	public int CountEnemes
	{
		get
		{
			// After the spawn, counts only enemies that still exist and whose CharLife health is
			// above 0.01.
			if(_enems != null)
			{
				int count = 0;

				foreach(Transform enem in _enems)
				{
					if(enem != null && enem.GetComponent<CharLife>())
					{
						CharLife cl = enem.GetComponent<CharLife>();
						if(cl.currentHealth > 0.01f)
						{
							count++;
						}
					}

				}
				return count;
			}
			else
			{
				// Before the spawn, reports the configured total; for example, entries with counts
				// 2 and 3 give 5.
				int count = 0;

				foreach(EnemyItem eit in _enemies)
				{
					count += eit.count;
				}
				return count;
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		if(_player == null && GameObject.FindGameObjectWithTag("Player") != null)
		{
			_player = GameObject.FindGameObjectWithTag("Player").transform;
		}

		if(GetComponent<IndicateObjOnMap>())
		{
			GetComponent<IndicateObjOnMap>().Color = Color.red;
		}
		else
		{
			gameObject.AddComponent<IndicateObjOnMap>().Color = Color.red;
		}
	}

	
	// Update is called once per frame
	void Update () {

		if(Time.time < (_tStamp + _intrv))
		{
			return;
		}

		_tStamp = Time.time;

		if(_player == null && GameObject.FindGameObjectWithTag("Player") != null)
		{
			_player = GameObject.FindGameObjectWithTag("Player").transform;
			// A newly found player clears _init so that the attack order is sent again against the
			// new target.
			_init = false;
		}

		if(_player != null)
		{
			if(_waitMainCharacters)
			{
				if((transform.position - _player.position).magnitude <= 100f)
				{
					_waitMainCharacters = false;
					SpawnBots();
					GetComponent<IndicateObjOnMap>().Color = Color.green;
					Destroy(GetComponent<IndicateObjOnMap>());
				}

				return;
			}


			// Reached only after the spawn; every enemy still holding an AICharacter is sent to
			// attack once per player reference.
			if(!_init && Vector3.Distance(_player.position, transform.position) < 20f)
			{
				for(int i=0;i<_enems.Count;i++)
				{
					if((_enems[i]) && (_enems[i].GetComponent<AICharacter>()))
					{
						_enems[i].GetComponent<AICharacter>().Attack(_player);
					}
				}
				_init = true;
			}

		}

		if(_enems == null)
		{
			return;
		}

		// Drops entries that are destroyed or have lost their AICharacter; death is judged only
		// this way here, not by health.
		for(int i=0;i<_enems.Count;i++)
		{
			if(_enems[i] == null)
			{
				_enems.RemoveAt(i);
			}
			else if(_enems[i].GetComponent<AICharacter>() == null)
			{
				_enems.RemoveAt(i);
			}
		}

		// With _ifKillAllFinish false, this step never ends from Update.
		if(!_ifKillAllFinish)
		{
			return;
		}

		if(_enems.Count <= 0)
		{
			OnEnd(true);
		}
	}

	void OnDestroy()
	{
		if(_enems != null)
		{
			for(int i=0;i<_enems.Count;i++)
			{
				if(_enems[i] != null)
				{
					Destroy(_enems[i].gameObject, 3f);
				}
			}
		}
	}

	void SpawnBots()
	{
		int allObjs = 0;
		foreach(EnemyItem enObj in _enemies)
		{
			allObjs += enObj.count;
		}

		// Creating the list here is what switches CountEnemes to live counting.
		_enems = new List<Transform>();
		
		int spawnedCount = 0;
		
		foreach(EnemyItem itemObj in _enemies)
		{
			int numObj = itemObj.count;

			// Random entries take any NPC of npcType; the others use the exact NPC named by
			// keyName.
			if(itemObj.isRandom)
			{
				// spawnedCount only advances the loop range; the spawn count is still itemObj.count.
				for(int i=spawnedCount; i<(spawnedCount+numObj); i++)
				{
					// Each NPC is placed at a random X and Z offset of up to _spawnRange, then
					// follows to a second random point in the same square.
					Transform newNpcForQuest = Instantiate(NpcAsset.Instance.GetRandomNpc(itemObj.npcType),
						transform.position + 
						(Vector3.forward * Random.Range(-_spawnRange, _spawnRange)) + 
						(Vector3.right * Random.Range(-_spawnRange, _spawnRange)),
						default(Quaternion));
					
					newNpcForQuest.gameObject.AddComponent<TargetArrowNPC>().type = JoinArrow.ColorArrow.RED;
					
					//add AI
					newNpcForQuest.GetComponent<AICharacter>().Follow(transform.position + 
					                                                  (Vector3.forward * Random.Range(-_spawnRange, _spawnRange)) + 
					                                                  (Vector3.right * Random.Range(-_spawnRange, _spawnRange)));

					if(newNpcForQuest.GetComponent<IndicateObjOnMap>())
					{
						newNpcForQuest.GetComponent<IndicateObjOnMap>().Color = Color.red;
					}
					else
					{
						newNpcForQuest.gameObject.AddComponent<IndicateObjOnMap>().Color = Color.red;
					}
					_enems.Add(newNpcForQuest);
				}
				spawnedCount += numObj;
			}
			else
			{
				for(int i=spawnedCount; i<(spawnedCount+numObj); i++)
				{
					Transform newNpcForQuest = Instantiate(NpcAsset.Instance.GetExactNpc(itemObj.keyName),
						transform.position + 
						(Vector3.forward * Random.Range(-_spawnRange, _spawnRange)) + 
						(Vector3.right * Random.Range(-_spawnRange, _spawnRange)),
						default(Quaternion));
					
					newNpcForQuest.gameObject.AddComponent<TargetArrowNPC>().type = JoinArrow.ColorArrow.RED;
					
					//add AI
					newNpcForQuest.GetComponent<AICharacter>().Follow(transform.position + 
					                                                  (Vector3.forward * Random.Range(-_spawnRange, _spawnRange)) + 
					                                                  (Vector3.right * Random.Range(-_spawnRange, _spawnRange)));

					if(newNpcForQuest.GetComponent<IndicateObjOnMap>())
					{
						newNpcForQuest.GetComponent<IndicateObjOnMap>().Color = Color.red;
					}
					else
					{
						newNpcForQuest.gameObject.AddComponent<IndicateObjOnMap>().Color = Color.red;
					}
					_enems.Add(newNpcForQuest);
				}
				spawnedCount += numObj;
			}
		}

		_OnSpawnAllEnemies.Invoke();
	}

	protected void OnEnd(bool result)
	{
		base.OnEnd(result);
	}
}
