/*
 * Runs an AI character away from its attack target until the target is gone or farther than
 * escapeDistance, then restores the previous state at walking speed. While fleeing, it chooses a
 * new random point whenever there is none or it has come within 1 unit of the current one, and
 * runs.
 */
using UnityEngine;

namespace CharacterAIBehaviour.OnFixedUpdate
{
    public class EscapeAIBehaviour : AIBehaviour
    {
        public EscapeAIBehaviour(AICharacter character) : base(character)
        {}

        public override void OnFixedUpdate()
        {
            if ((_characterAI.AttackTarget == null) || 
                (Vector3.Distance(_characterAI.AttackTarget.position, _transform.position) > _characterAI.escapeDistance))
            {
                _characterAI.ChangeState(_characterAI.PreviousState);
                // Vector3.zero serves as the "no follow point" marker, so clearing it here lets
                // the next escape choose a fresh point.
                _characterAI.FollowPoint = Vector3.zero;
                _characterAI.CurrentSpeed = _characterAI.walkSpeed;
            }
            else
            {
                if (_characterAI.FollowPoint == Vector3.zero)
                {
                    // A zero point is replaced straight away, so a point lying exactly at the
                    // origin cannot be kept.
                    _characterAI.FollowPoint = GetRandomWayPoint(20f, 1);
                }
                else
                if ((_transform.position - _characterAI.FollowPoint).magnitude < 1f)
                {
                    _characterAI.FollowPoint = GetRandomWayPoint(20f, 1);
                }
                _characterAI.CurrentSpeed = _characterAI.runSpeed;
            }
        }
    }
}
