/*
 * Runs a non-player character as a state machine. ChangeState picks a behaviour object for each
 * AICharacterState, and every FixedUpdate runs that behaviour and then steers the character toward
 * FollowPoint at CurrentSpeed. A NavMeshAgent plans the path but does not move the character.
 * Damage, death and car events from NPCEventMaster and TrafficEventMaster choose new states from
 * FractionMap faction relations. Public commands such as Attack, Follow and Escape set their
 * target fields before calling ChangeState, so those fields are already in place when the new
 * behaviour is created.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityEngine.AI;

public enum AICharacterState
{
	None,
	Neutral,
	Patrol,
	Follow,
	Attack,
	DrivingCar,
	Escape,
	GetOutFromCar
}

public class AICharacter : MonoBehaviour
{
	[SerializeField] 
	private AICharacterState startingState = AICharacterState.Neutral;
	[Header("Base Parameters")]
	private float _currentSpeed = 0.5f;
	public float runSpeed = 0.95f;
	public float walkSpeed = 0.5f;
	public float visionRadius = 20;
	public float escapeDistance = 30;
	
	private AICharacterState currentState;
	private AICharacterState previousState;
	
	private GTAThirdPersonCharacter tpc;
	private CharLife charLife;

	private RagdollHelper ragdoll;
	
	private Transform attackTarget;
	private Transform _followTarget;
	/// <summary>
	/// This is the target position for MoveToPoint, and Vector3.zero means stand still; Walk,
	/// Follow(Transform), Patrol and Escape reset it to zero.
	/// </summary>
	private Vector3 _followPoint;
	
	private Transform tform;
	
	private Transform[] patrolPoints;
	
	private CharacterAIBehaviour.OnFixedUpdate.AIBehaviour _currentAIBehaviour;
	private NavMeshAgent _navMeshAgent;
	private GameObject _characterAttacker;
	private GameObject _characterAttacked;
	private const string tagPlayer = "Player";

	public AICharacterState PreviousState
	{
		get { return previousState; }
	}

	public GTAThirdPersonCharacter TPC
	{
		get { return tpc; }
	}

	public RagdollHelper CurrentRagdollHelper
	{
		get { return ragdoll; }
	}

	public float CurrentSpeed
	{
		get { return _currentSpeed; }
		set { _currentSpeed = value; }
	}

	public Transform FollowTarget
	{
		get { return _followTarget; }
	}

	public Vector3 FollowPoint
	{
		get { return _followPoint; }
	    set { _followPoint = value; }
	}

	public AICharacterState CurrentState
	{
		get { return currentState; }
	}

	public Transform AttackTarget
	{
		get { return attackTarget; }
	}

	/// <summary>
	/// True only when the character holds a current weapon that is a RangedWeapon. It loads tpc
	/// itself because ChangeState reads it from Awake, before InitComponents has run.
	/// </summary>
	private bool RangedWeapon
	{
		get
		{
			if (!tpc)
			{
				tpc = GetComponent<GTAThirdPersonCharacter>();
			}
			if (!tpc || (tpc && !tpc.currentWeapon))
			{
				return false;
			}

			return (tpc.currentWeapon as RangedWeapon) != null;
		}
	}

	/// <summary>
	/// ChangeState runs before InitComponents. For every state except Attack and Escape, the
	/// default branch reads RangedWeapon first, which loads tpc before the Neutral case uses it.
	/// </summary>
	private void Awake()
	{
		ChangeState(startingState);
		InitComponents();
	}

	private void Start()
	{
		SubscribeOnEvents();
		ChangeState(startingState);
	}

	private void OnDestroy()
	{
		UnsubscribeFromEvents();
	}

	private void FixedUpdate()
	{
		if (!tpc)
		{
			return;
		}
		// Sitting in a vehicle forces DrivingCar, and losing the seat controller while in
		// DrivingCar falls back to Neutral.
		if (CurrentState != AICharacterState.DrivingCar)
		{
			if (tpc.SitInCarController && tpc.SitInCarController.Vehicle)
			{
				ChangeState(AICharacterState.DrivingCar);
			}
		}
		else if (tpc.SitInCarController == null)
		{
			ChangeState(AICharacterState.Neutral);
		}
		// fsm by current state
		if (tpc.staminaParam < 0.1f)
		{
			tpc.Move(Vector3.zero, false, false);
			tpc.Attake(0);
			return;
		}
		// The behaviour runs before MoveToPoint, so any FollowPoint or CurrentSpeed it sets takes
		// effect in the same step.
		_currentAIBehaviour.OnFixedUpdate();
		MoveToPoint(FollowPoint, CurrentSpeed);
	}

	private void InitComponents()
	{
		// The agent only plans, because updatePosition and updateRotation are off. tpc.Move does
		// the real motion, and MoveToPoint copies the character's position back into the agent
		// every step.
		_navMeshAgent = gameObject.AddComponent<NavMeshAgent>();
		_navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
		_navMeshAgent.updatePosition = false;
		_navMeshAgent.updateRotation = false;
		_navMeshAgent.speed = 1;

		tpc = GetComponent<GTAThirdPersonCharacter>();
		charLife = GetComponent<CharLife>();
		tform = transform;
		ragdoll = GetComponent<RagdollHelper>();
	}

	/// <summary>
	/// Returns a point one desiredVelocity step ahead along the navmesh path. If the agent is off
	/// the navmesh or SetDestination fails, it returns the target itself, so the character heads
	/// straight at it.
	/// </summary>
	private Vector3 CalculatePath(Vector3 targetPoint)
	{
		if (_navMeshAgent.isOnNavMesh && _navMeshAgent.SetDestination(targetPoint))
		{
			return tform.position + _navMeshAgent.desiredVelocity;
		}
		
		return targetPoint;
	}

	/// <summary>
	/// Only the direction to the path point is used. For example, at the origin with
	/// desiredVelocity (0.6, 0, 0.8) and speed 0.5, tpc.Move gets (0.3, 0, 0.4).
	/// </summary>
	private void MoveToPoint(Vector3 point, float speed)
	{
		if(tpc && tpc.SitInCarController)
		{
			return;
		}

		if(point == Vector3.zero && tpc)
		{
			tpc.Move(Vector3.zero, false, false);
			return;
		}
		
		if (tform == null)
		{
			return;
		}
        _navMeshAgent.nextPosition = tform.position;
		point = CalculatePath(point);
		
		Vector3 moveVector = point - tform.position;
		if (tpc)
		{
			if (!tpc.GetIsStandable())
			{
				tpc.SetIsStandable(true);
			}
			if (tpc.SitInCarController)
			{
				return;
			}
			tpc.Move(moveVector.normalized * speed, false, false);
		}

	}

	/// <summary>
	/// Events are subscribed in Start and removed in OnDestroy, and removal checks each event
	/// master for null.
	/// </summary>
	private void SubscribeOnEvents()
	{
		NPCEventMaster.Instance.OnNPCDamaged += OnNPCDamaged;
		NPCEventMaster.Instance.OnNPCDied += OnNPCDied;
		
		TrafficEventMaster.Instance.OnGetInTheCar += OnGetInTheCar;
		TrafficEventMaster.Instance.OnGetOutTheCar += OnGetOutTheCar;
	}

	private void UnsubscribeFromEvents()
	{
		if (NPCEventMaster.Instance != null)
		{
			NPCEventMaster.Instance.OnNPCDamaged -= OnNPCDamaged;
			NPCEventMaster.Instance.OnNPCDied -= OnNPCDied;
		}

		if (TrafficEventMaster.Instance != null)
		{
			TrafficEventMaster.Instance.OnGetInTheCar -= OnGetInTheCar;
			TrafficEventMaster.Instance.OnGetOutTheCar -= OnGetOutTheCar;
		}
	}

	private void OnNPCDied(CharLife charLife)
	{
		// The dead stop acting and moving; what they were doing (AttackTarget) stays readable.
		if (charLife == this.charLife)
		{
			tpc.StopAttake();
			tpc.Move(Vector3.zero, false, false);
			enabled = false;
		}
	}

	/// <summary>
	/// Reacts to damage anywhere: the response depends on whether this NPC was hit and on faction
	/// fear and respect.
	/// </summary>
	private void OnNPCDamaged(CharLife charLife, GameObject source)
	{
		// Every damage event stores this pair for Attack's quest check, and Attack clears it.
		_characterAttacker = source;
		_characterAttacked = charLife.gameObject;		
		
		GTAThirdPersonCharacter attacker = source.GetComponentInParent<GTAThirdPersonCharacter>();

		if (attacker)
		{
			if (attacker == tpc)
			{
				return;
			}

			// When this NPC is hit, an attacker of its own faction is ignored. Negative fear
			// toward the attacker's faction makes it flee; zero or more makes it fight back.
			if (charLife == this.charLife)
			{
				CharacterRelation attackerRelation = FractionMap.Instance.GetRelation(tpc.characterFraction, attacker.characterFraction);
				if(tpc.characterFraction == attacker.characterFraction)
				{
					return;
				}
				if (attackerRelation.fear < 0)
				{
					Escape(attacker.transform);
				}
				else
				{
					Attack(attacker.transform);
				}
			}
			else
			{
				CharacterRelation attackerRelation = FractionMap.Instance.GetRelation(tpc.characterFraction, attacker.characterFraction);
				CharacterRelation victimRelation = FractionMap.Instance.GetRelation(tpc.characterFraction, charLife.GetComponent<GTAThirdPersonCharacter>().characterFraction);
				// When the attacker is of its own faction, it joins in against a victim of another
				// faction only if fear toward the victim and respect toward the attacker are both
				// positive.
				if (tpc.characterFraction == attacker.characterFraction)
				{
					if(tpc.characterFraction == charLife.GetComponent<GTAThirdPersonCharacter>().characterFraction)
					{
						return;
					}
					if (victimRelation.fear > 0 && attackerRelation.respect > 0)
					{
						Attack(charLife.transform);
					}
				}
				else if (tpc.characterFraction == charLife.GetComponent<GTAThirdPersonCharacter>().characterFraction)
				{
					if (attackerRelation.fear > 0)
					{
						Attack(attacker.transform);
					}
					else
					{
						Escape(attacker.transform);
					}
				}
				else
				{
					// When neither side shares its faction, it helps the more respected side,
					// provided that respect is positive and the other side is feared. For example,
					// attacker respect 1, victim respect 3 and attacker fear 2 lead to attacking
					// the attacker. Equal respect leads to no reaction.
					if (attackerRelation.respect < victimRelation.respect && victimRelation.respect > 0 && attackerRelation.fear > 0)
					{
						Attack(attacker.transform);
					}
					else if (attackerRelation.respect > victimRelation.respect && attackerRelation.respect > 0 && victimRelation.fear > 0)
					{
						Attack(charLife.transform);
					}
				}
			}
		}
		else
		{
			// Damage without a character source is handled only by an NPC in Neutral. A car with a
			// human driver is shot at with a ranged weapon, and otherwise the NPC goes to pull the
			// driver out.
			if(CurrentState != AICharacterState.Neutral)
			{
				return;
			}
			
			CarLife carLife = source.GetComponentInParent<CarLife>();

			if (carLife)
			{
				GTAVehicleAdapter adapter = carLife.transform.GetComponent<GTAVehicleAdapter>();
				if (carLife.transform.GetComponentInChildren<CarSeatsSystem>().HumanDriver == null)
				{
					return;
				}
				if (RangedWeapon)
				{
					Attack(carLife.transform);
				}
				else
				{
					GetOutFromCar(adapter);
				}
			}
		}
	}

	private void OnGetInTheCar(CharLife charLife, CarLife carLife)
	{
		// If the attack target gets into a car, the attack turns into pulling it out; when that
		// car is exited, OnGetOutTheCar attacks whoever got out.
		if (currentState == AICharacterState.Attack)
		{
			if (attackTarget)
			{
				if (charLife == attackTarget.GetComponent<CharLife>())
				{
					GetOutFromCar(carLife.GetComponent<GTAVehicleAdapter>());
				}
			}
		}
	}

	private void OnGetOutTheCar(CharLife charLife, CarLife carLife)
	{
		if (currentState == AICharacterState.GetOutFromCar)
		{
			if (_followTarget)
			{
				if (carLife == _followTarget.GetComponent<CarLife>())
				{
					Attack(charLife.transform);
				}
			}
		}
	}

	public void Stop()
	{
		ChangeState(AICharacterState.None);
	}

	public void Walk()
	{
		_followPoint = Vector3.zero;
		ChangeState(AICharacterState.Neutral);
	}
	
	public void Attack(Transform target)
	{
		// The target is refused if it is this NPC. It is also refused if a quest is running, the
		// stored damage pair exists, this NPC is unmarked and was not the victim, and the target
		// is marked or is the player. Both paths clear the pair.
		if (target == transform ||
		    ((GTAQuestSystem.inst.CurrentQuest != null) && _characterAttacker != null && _characterAttacked != null &&
		     GetComponent<IndicateObjOnMap>() == null &&
		     _characterAttacked.transform != transform &&
		     (target.GetComponent<IndicateObjOnMap>() != null || target.gameObject.CompareTag(tagPlayer))))
		{
			_characterAttacker = null;
			_characterAttacked = null;
			return;
		}

		_characterAttacker = null;
		_characterAttacked = null;
		
		// A target with GTAThirdPersonUserControl gets this NPC added to its FightningController
		// enemy list.
		if (target.GetComponent<GTAThirdPersonUserControl>())
		{
			target.GetComponent<FightningController>().AddEnemy(tpc);
		}

		attackTarget = target;
		ChangeState(AICharacterState.Attack);
	}

	private void DisableAttak()
	{
		ChangeState(AICharacterState.Neutral);
	}

	public void Follow(Transform target)
	{
		_followPoint = Vector3.zero;
		_followTarget = target;
		ChangeState(AICharacterState.Follow);
	}
	
	public void Follow(Vector3 point)
	{
		_followPoint = point;
		ChangeState(AICharacterState.Follow);
	}

	public void Patrol(Transform[] points)
	{
		_followPoint = Vector3.zero;
		patrolPoints = points;
		ChangeState(AICharacterState.Patrol);
	}

	public void GetOutFromCar(GTAVehicleAdapter target)
	{	
		// The car becomes the follow target and its human driver becomes the attack target; a
		// CarSeatsSystem must exist among the car's children.
		_followTarget = target.transform;
		attackTarget = target.transform.GetComponentInChildren<CarSeatsSystem>().HumanDriver;
		ChangeState(AICharacterState.GetOutFromCar);
	}

	public void Escape(Transform target)
	{
		_followPoint = Vector3.zero;
		attackTarget = target;
		ChangeState(AICharacterState.Escape);
	}
	
	public void ChangeState(AICharacterState state)
	{
		// previousState changes only on a real transition, so re-entering the same state keeps the
		// earlier value.
		if (currentState != state)
		{
			previousState = currentState;
		}

		// Attack and Escape keep attackTarget as the thing to fight or flee. Every other state
		// clears it and stops a ranged weapon from firing.
		switch (state)
		{
			case AICharacterState.Attack:
				break;
			case AICharacterState.Escape:
				break;
			default:
				attackTarget = null;
				if (RangedWeapon)
				{
					tpc.StopAttake();
				}
				break;
		}

		currentState = state;
		// A new behaviour object is created on every call, even when the state does not change.
		switch (currentState)
		{
			case AICharacterState.None:
				_currentAIBehaviour = new CharacterAIBehaviour.OnFixedUpdate.NothingBehaviour(this);
				break;
			case AICharacterState.Neutral:
				if (tpc.characterFraction == CharacterFraction.Enemy)
				{
					_currentAIBehaviour = new CharacterAIBehaviour.OnFixedUpdate.CriminalNeutralStateAIBehaviour(this);
				}
				else
				{
					_currentAIBehaviour = new CharacterAIBehaviour.OnFixedUpdate.WalkingOnSideWalkAIBehaviour(this);
				}
    		break;
			case AICharacterState.Patrol:
				_currentAIBehaviour = new CharacterAIBehaviour.OnFixedUpdate.NothingBehaviour(this);
				break;
			case AICharacterState.Follow:
				_currentAIBehaviour = new CharacterAIBehaviour.OnFixedUpdate.FollowTargetAIBehaviour(this);
				break;
			case AICharacterState.Attack:
				_currentAIBehaviour = new CharacterAIBehaviour.OnFixedUpdate.AttackStateAIBehaviour(this);
				break;
			case AICharacterState.GetOutFromCar:
				_currentAIBehaviour = new CharacterAIBehaviour.OnFixedUpdate.GetOutFromCarAIBehaviour(this);
				break;
			case AICharacterState.Escape:
				_currentAIBehaviour = new CharacterAIBehaviour.OnFixedUpdate.EscapeAIBehaviour(this);
				break;
			case AICharacterState.DrivingCar:
				_currentAIBehaviour = new CharacterAIBehaviour.OnFixedUpdate.DrivingByRoadsAIBehaviour(this);
				break;
		}
	}
}
