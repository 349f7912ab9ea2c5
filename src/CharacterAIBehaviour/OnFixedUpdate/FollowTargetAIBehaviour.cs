/*
 * Each physics step steers the character toward FollowTarget at walk speed. Once the target is
 * null or destroyed, it returns the AI to its previous state.
 */
using UnityEngine;

namespace CharacterAIBehaviour.OnFixedUpdate{
	public class FollowTargetAIBehaviour : AIBehaviour{

		public FollowTargetAIBehaviour(AICharacter character):base(character) {}

		public override void OnFixedUpdate(){
			if(_characterAI.FollowTarget == null){
				_characterAI.ChangeState(_characterAI.PreviousState);
				return;
			}
			_characterAI.FollowPoint = _characterAI.FollowTarget.position;
			_characterAI.CurrentSpeed = _characterAI.walkSpeed;
		}
	}
}
