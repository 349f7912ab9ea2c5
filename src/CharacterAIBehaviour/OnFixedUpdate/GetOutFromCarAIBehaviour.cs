/*
 * Sends an AI character to a car in order to throw out its human driver and then attack them. It
 * follows FollowTarget at run speed, and once it has been within 4 units for 3 s in a row it tries
 * to eject the driver. The constructor flags the state as abandoned when there is no car or
 * driver, and the first update then moves to Neutral.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

namespace CharacterAIBehaviour.OnFixedUpdate
{
    public class GetOutFromCarAIBehaviour : AIBehaviour
    {
        /// <summary>
        /// Time spent within 4 units of the car, compared with _getoutDelay (3 s).
        /// </summary>
        float _getoutTimer = 0f;
        float _getoutDelay = 3f;
        bool _abandoned;

        /// <summary>
        /// With no target car, or no human driver in it, the state is abandoned on the first update
        /// (changing state here would be overwritten by the ChangeState that builds this behaviour).
        /// </summary>
        public GetOutFromCarAIBehaviour(AICharacter character) : base(character) 
        {
            if (_characterAI.FollowTarget == null ||
                _characterAI.FollowTarget.GetComponentInChildren<CarSeatsSystem>() == null ||
                _characterAI.FollowTarget.GetComponentInChildren<CarSeatsSystem>().HumanDriver == null)
            {
                _characterAI.FollowPoint = Vector3.zero;
                _abandoned = true;
            }
        }

        public override void OnFixedUpdate()
        {
            if (_abandoned)
            {
                _characterAI.ChangeState(AICharacterState.Neutral);
                return;
            }
            if (_characterAI.FollowTarget == null)
            {
                _characterAI.ChangeState(_characterAI.PreviousState);
            }
            else
            {
	            _characterAI.FollowPoint = _characterAI.FollowTarget.position;
                _characterAI.CurrentSpeed = _characterAI.runSpeed;
                // Moving more than 4 units away restarts the wait, so the 3 s must be continuous.
                if (Vector3.Distance(_transform.position, _characterAI.FollowTarget.position) > 4f)
                {
                    _getoutTimer = 0;
                }
                else
                {
                    if (_getoutTimer < _getoutDelay)
                    {
                        _getoutTimer += Time.fixedDeltaTime;
                    }
                    else
                    {
                        // Ejection needs the character able to stand, the car moving below 5 units
                        // per second, and a human driver still seated.
                        if (_characterController.GetIsStandable())
                        {
                            if (_characterAI.FollowTarget.GetComponent<Rigidbody>().velocity.magnitude < 5f &&  _characterAI.FollowTarget.GetComponentInChildren<CarSeatsSystem>() && _characterAI.FollowTarget.GetComponentInChildren<CarSeatsSystem>().HumanDriver)
                            {
                                Transform driver = _characterAI.FollowTarget.GetComponentInChildren<CarSeatsSystem>().HumanDriver;
                                // Clears the driver's seat before the attack, so the attack target
                                // is a character out of the car.
                                driver.GetComponent<GTAThirdPersonCharacter>().SitInCar(null, false);
                                
                                // выбить напавшего из машины.
                                _characterAI.Attack(driver);
                            }
                        }
                        // The timer resets after every attempt, whether it worked or not, so the
                        // next try comes after another 3 s.
                        _getoutTimer = 0;
                    }
                }
            }
        }
    }
}
