/*
 * Behaviour with no action: it keeps the empty base OnFixedUpdate.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

namespace CharacterAIBehaviour.OnFixedUpdate{
	public class NothingBehaviour : AIBehaviour{
		public NothingBehaviour(AICharacter character):base(character) {}

	}
}
