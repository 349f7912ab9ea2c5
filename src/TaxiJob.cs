/*
 * Runs a one-pass taxi quest over the positions array for the parent BaseQuest. Each sub-quest
 * spawns a random foot passenger at a start marker. Once the player's car is within 6 units, the
 * passenger walks to it and boards by being hidden; the end marker then shows, and the passenger
 * is let out beside the car within 2 units of it. TrafficEventMaster car events set the car and
 * the stage. Finishing the last pair completes the quest with true, and passenger death or a
 * destroyed car completes it with false.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class TaxiJob : MonoBehaviour
{
    public enum STAGE_QUEST
    {
        /// <summary>
        /// Passenger spawned; it walks toward its start marker and boards only if a car is already
        /// known.
        /// </summary>
        NONE,
        GO_TO_PASSENGER,            //Едет к пассажиру
        TAKE_PASSENGER              //В пути с пассажиром 
    }

    [System.Serializable]
    public class DataPositions
    {
        public GameObject startPosition;
        public GameObject endPosition;
    }

    /// <summary>
    /// Starts at -1 so the first NextDataPositions call lands on index 0.
    /// </summary>
    private int indexPosition = -1;
    public DataPositions[] positions;

    private STAGE_QUEST stageQuest;
    private CharLife passenger_charLige;
    private CarLife passenger_Car;
    private Transform tr_playerCar;
    private Transform tr_passenger;

    private AICharacter botAIChar;

    private Transform _targetCar;

    private GTAThirdPersonCharacter _thirdPersonCharacter;
    private AICharacter _aiCharacter;
    /// <summary>
    /// Advances to the next pair and hides every marker; past the end it wraps to 0 and returns
    /// false, e.g. on the fourth call with 3 pairs.
    /// </summary>
    private bool NextDataPositions()
    {
        indexPosition++;
        foreach (var p in positions)
        {
            p.startPosition.SetActive(false);
            p.endPosition.SetActive(false);
        }
        if (indexPosition >= positions.Length)
        {
            indexPosition = 0;
            return false;
        }
        return true;
    }

    void OnEnable()
    {
        GTAQuestSystem.OnQuestCompleted += OnQuestComplate;
        TrafficEventMaster.Instance.OnGetInTheCar += OnGetInTheCar;
        TrafficEventMaster.Instance.OnGetOutTheCar += OnGetOutTheCar;
        // The first passenger spawns as soon as the component is enabled;
        // TrafficEventMaster.Instance must already exist.
        ActiveSubQuest();
    }

    void OnDisable()
    {
        GTAQuestSystem.OnQuestCompleted -= OnQuestComplate;
        if (TrafficEventMaster.Instance)
        {
            TrafficEventMaster.Instance.OnGetInTheCar -= OnGetInTheCar;
            TrafficEventMaster.Instance.OnGetOutTheCar -= OnGetOutTheCar;
        }
    }

    void Update()
    {
        if (passenger_charLige.CurrentHealth <= 0)
        {
            GetComponentInParent<BaseQuest>().Completed(false);
            return;
        }
        if (stageQuest == STAGE_QUEST.NONE)
        {
            botAIChar.Follow(positions[indexPosition].startPosition.transform.position);
            if (!positions[indexPosition].startPosition.activeSelf)
            {
                positions[indexPosition].startPosition.SetActive(true);
            }
            if (positions[indexPosition].endPosition.activeSelf)
            {
                positions[indexPosition].endPosition.SetActive(false);
            }
            // tr_playerCar can already be set here because ActiveSubQuest copies _targetCar, which
            // leaving a car does not clear.
            if (tr_playerCar && PassangerGoToCar(tr_passenger, tr_playerCar))
            {
                stageQuest = STAGE_QUEST.TAKE_PASSENGER;
            }
        }

        // The stage blocks are separate ifs, so a switch to TAKE_PASSENGER is acted on in the same
        // frame.
        if (stageQuest == STAGE_QUEST.GO_TO_PASSENGER)
        {
            // Following its own position keeps the passenger standing while the player drives
            // over.
            botAIChar.Follow(botAIChar.transform.position);
            if (!positions[indexPosition].startPosition.activeSelf)
            {
                positions[indexPosition].startPosition.SetActive(true);
            }
            if (positions[indexPosition].endPosition.activeSelf)
            {
                positions[indexPosition].endPosition.SetActive(false);
            }
            if (tr_playerCar && PassangerGoToCar(tr_passenger, tr_playerCar))
            {
                stageQuest = STAGE_QUEST.TAKE_PASSENGER;
            }
        }


        if (stageQuest == STAGE_QUEST.TAKE_PASSENGER)
        {
            if (positions[indexPosition].startPosition.activeSelf)
            {
                positions[indexPosition].startPosition.SetActive(false);
            }
            if (!positions[indexPosition].endPosition.activeSelf)
            {
                positions[indexPosition].endPosition.SetActive(true);
            }
            if (passenger_Car.CurrentHealth <= 0)
            {
                GetComponentInParent<BaseQuest>().Completed(false);
                return;
            }

            // Drop-off triggers when the car is within 2 units of the end marker.
            if (Vector3.Distance(positions[indexPosition].endPosition.transform.position, tr_playerCar.position) <= 2f)
            {
                // The passenger is released to be removed once far from the camera, then placed
                // beside the car and shown again.
                Destroy(tr_passenger.gameObject.GetComponent<TargetArrowNPC>());
                tr_passenger.gameObject.AddComponent<IsCameraFarAwayThenDestroyNPC>();
                GetOutPassenger();
                IndicateObjOnMap ind = tr_passenger.GetComponent<IndicateObjOnMap>();
                if (ind)
                {
                    ind.enabled = false;
                    DestroyImmediate(ind);
                }
                // Starts the next pair, or completes the quest if none remain.
                ActiveSubQuest();
            }
        }
    }

    /// <summary>
    /// Between 1.5 and 6 units from the car, the passenger is steered toward it each frame. At 1.5
    /// or less it is hidden as boarded and true is returned, and beyond 6 nothing happens; e.g. 4
    /// units walks and 1.2 boards.
    /// </summary>
    private bool PassangerGoToCar(Transform passanger, Transform car)
    {
        float distanceToPlayerCar = Vector3.Distance(tr_passenger.position, tr_playerCar.position);

        if (distanceToPlayerCar > 1.5f && distanceToPlayerCar <= 6f)
        {
            if (_thirdPersonCharacter == null)
            {
                _thirdPersonCharacter = tr_passenger.GetComponent<GTAThirdPersonCharacter>();
            }

            if (_aiCharacter == null)
            {
                _aiCharacter = tr_passenger.GetComponent<AICharacter>();
            }

            if (_aiCharacter.enabled != true)
            {
                _aiCharacter.enabled = true;
            }

            _thirdPersonCharacter.Move((tr_playerCar.position - tr_passenger.position).normalized, false, false);
        }
        else if (distanceToPlayerCar <= 1.5f)
        {
            tr_passenger.gameObject.SetActive(false);
            tr_passenger.GetComponent<AICharacter>().enabled = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Resets the stage to NONE and finishes the quest with true when no pair is left. Otherwise it
    /// spawns the passenger, caches its health and controllers, and carries over the last car
    /// entered.
    /// </summary>
    private void ActiveSubQuest()
    {
        stageQuest = STAGE_QUEST.NONE;

        if (!NextDataPositions())
        {
            GetComponentInParent<BaseQuest>().Completed(true);
            return;
        }
        var obj = SpawnHuman(positions[indexPosition].startPosition.transform.position);
        obj.AddComponent<IndicateObjOnMap>();

        passenger_charLige = obj.GetComponent<CharLife>();
        tr_passenger = obj.transform;

        botAIChar = obj.GetComponent<AICharacter>();
        _thirdPersonCharacter = null;
        _aiCharacter = null;

        tr_playerCar = _targetCar;
        if (tr_playerCar)
        {
            passenger_Car = tr_playerCar.GetComponent<CarLife>();
        }

        obj.AddComponent<TargetArrowNPC>().type = JoinArrow.ColorArrow.GREEN;
        obj.GetComponent<GTAThirdPersonCharacter>().SetIsStandable(true);
        obj.GetComponent<AICharacter>().enabled = true;
    }

    private void GetOutPassenger()
    {
        Vector3 carPosition = tr_playerCar.position;
        // Random.Range(0, 100) returns 0 to 99, so the passenger lands on the car's left for 51 of
        // 100 values and on its right otherwise.
        float right = UnityEngine.Random.Range(0, 100) <= 50 ? -1f : 1f;
        tr_passenger.transform.position = new Ray(carPosition, tr_playerCar.right).GetPoint(1.5f * right);
        tr_passenger.gameObject.SetActive(true);
    }

    /// <summary>
    /// Any car the Player-tagged character enters becomes the quest car and sets GO_TO_PASSENGER,
    /// whatever the stage.
    /// </summary>
    private void OnGetInTheCar(CharLife charLife, CarLife carLife)
    {
        if (charLife.gameObject.tag == "Player")
        {
            _targetCar = carLife.transform;
            passenger_Car = carLife;
            tr_playerCar = carLife.transform;
            stageQuest = STAGE_QUEST.GO_TO_PASSENGER;
        }
    }

    private void OnGetOutTheCar(CharLife charLife, CarLife carLife)
    {
        if (charLife.gameObject.tag == "Player")
        {
            if (stageQuest == STAGE_QUEST.TAKE_PASSENGER)
            {
                // A boarded passenger is let out before the car fields are cleared, since
                // GetOutPassenger reads tr_playerCar, and must then be picked up again.
                GetOutPassenger();
                stageQuest = STAGE_QUEST.GO_TO_PASSENGER;
            }
            passenger_Car = null;
            tr_playerCar = null;
        }
    }

    private GameObject SpawnHuman(Vector3 position)
    {
        GameObject clone = Instantiate(NpcAsset.Instance.GetRandomNpc(NpcTypes.NpcType.footPassangers).gameObject);
        clone.transform.position = position;
        return clone;
    }

    private void OnQuestComplate(bool state)
    {
    }
}
