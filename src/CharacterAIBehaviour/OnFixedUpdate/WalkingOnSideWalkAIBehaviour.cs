/*
 * Random wandering at walk speed: a new waypoint within 20 units is chosen when none is set or the
 * current one is under 1 unit away.
 */
using UnityEngine;
using UnityEngine.AI;

namespace CharacterAIBehaviour.OnFixedUpdate{
	public class WalkingOnSideWalkAIBehaviour : AIBehaviour{
		public WalkingOnSideWalkAIBehaviour(AICharacter character):base(character) {
			// Clearing FollowPoint forces the first step to choose a waypoint.
			_characterAI.FollowPoint = Vector3.zero;
		}

		public override void OnFixedUpdate(){
			if(_characterAI.FollowPoint == Vector3.zero){
				// A zero result from GetRandomWayPoint leaves FollowPoint zero, so the next step
				// retries.
				_characterAI.FollowPoint = GetRandomWayPoint(20, 1);
			}else if((_characterAI.FollowPoint - _transform.position).magnitude < 1f){
				_characterAI.FollowPoint = GetRandomWayPoint(20, 1);
			}
			_characterAI.CurrentSpeed = _characterAI.walkSpeed;
		}
	}
}
