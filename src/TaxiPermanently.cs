/*
 * Runs an endless taxi job over the positions array, paying gold for each drop-off. Each passenger
 * spawned at a start marker walks to the player's car once it is within 6 units and boards by
 * being hidden. It is let out beside the car when the car comes within distanceToCar of the end
 * marker, and the index wraps so pairs repeat forever. After a drop-off or a passenger's death,
 * Update waits delayNextCar seconds before spawning the next one, while a destroyed car only sends
 * the stage back to NONE. A minimap mark follows the waiting passenger, who is also hidden beyond
 * 50 units of the camera.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using GTMobileUtils;

public class TaxiPermanently : MonoBehaviour
{
    public enum STAGE_QUEST
    {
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

    private int indexPosition = -1;

    /// <summary>
    /// Optional; when set it replaces the minimap mark's image.
    /// </summary>
    [SerializeField]
    private Sprite taxiSprite;
    private MiniMapMark taxiMiniMapMark;
    /// <summary>
    /// What the minimap mark follows; null makes Update clear the mark's Target.
    /// </summary>
    private Transform targetForMinimap;

    public int money = 100;                     //Деньги за ездку
    public DataPositions[] positions;

    /// <summary>
    /// Drop-off radius around the end marker, in world units.
    /// </summary>
    [SerializeField] private float distanceToCar = 5f;
    /// <summary>
    /// While true, Update only counts lastTimeWaitNextCar up to delayNextCar, then spawns the next
    /// passenger.
    /// </summary>
    private bool isWaitNextCar;
    public float delayNextCar = 5f;
    private float lastTimeWaitNextCar;
    public string idMessageComplite = "GoldEarned";

    private STAGE_QUEST stageQuest;
    private CharLife passenger_charLige;
    private CarLife passenger_Car;
    private Transform tr_playerCar;
    private Transform tr_passenger;

    private AICharacter botAIChar;

    private Transform _targetCar;

    private GTAThirdPersonCharacter _thirdPersonCharacter;
    private AICharacter _aiCharacter;
    private Transform _mainCamera;
    private float _lastTimeFindDisatanceToPassanger;

    void OnEnable()
    {
        TrafficEventMaster.Instance.OnGetInTheCar += OnGetInTheCar;
        TrafficEventMaster.Instance.OnGetOutTheCar += OnGetOutTheCar;
        // The first passenger spawns as soon as the component is enabled;
        // TrafficEventMaster.Instance must already exist.
        ActiveSubQuest();
    }

    void OnDisable()
    {
        if (TrafficEventMaster.Instance)
        {
            TrafficEventMaster.Instance.OnGetInTheCar -= OnGetInTheCar;
            TrafficEventMaster.Instance.OnGetOutTheCar -= OnGetOutTheCar;
        }
    }

    /// <summary>
    /// Callback handed to MiniMapMarksController.RequestMark; it stores the mark and points it at
    /// the current targetForMinimap in white.
    /// </summary>
    private void SetMinimapMark(MiniMapMark m)
    {
        m.migaet = false;
        taxiMiniMapMark = m;
        if (taxiSprite != null)
            taxiMiniMapMark.GetComponent<Image>().sprite = taxiSprite;
        taxiMiniMapMark.Target = targetForMinimap;
        taxiMiniMapMark.SetColor(Color.white);
    }

    void Update()
    {
        if (targetForMinimap != null)
        {
            if (taxiMiniMapMark == null)
            {
                MiniMapMarksController.RequestMark(SetMinimapMark);
            }
            else
            {
                taxiMiniMapMark.Target = targetForMinimap;
                taxiMiniMapMark.SetColor(Color.white);
            }
        }
        else if (taxiMiniMapMark != null)
        {
            // The mark is kept, only detached; a later target reuses it.
            taxiMiniMapMark.Target = null;
        }
        if (isWaitNextCar)
        {
            lastTimeWaitNextCar += Time.deltaTime;
            if (lastTimeWaitNextCar >= delayNextCar)
            {
                lastTimeWaitNextCar = 0;
                isWaitNextCar = false;
                ActiveSubQuest();
            }

            // Nothing else runs while waiting: no stage logic, payment or camera-distance checks.
            return;
        }

        // With no living passenger the next one follows after delayNextCar, as after a drop-off.
        if (passenger_charLige == null || passenger_charLige.CurrentHealth <= 0)
        {
            isWaitNextCar = true;
            return;
        }
        // The stage blocks are separate ifs, so a switch to TAKE_PASSENGER is handled in the same
        // frame.
        if (stageQuest == STAGE_QUEST.NONE)
        {
            targetForMinimap = tr_passenger;
            botAIChar.Follow(positions[indexPosition].startPosition.transform);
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

        if (stageQuest == STAGE_QUEST.GO_TO_PASSENGER)
        {
            targetForMinimap = tr_passenger;
            botAIChar.Follow(botAIChar.transform);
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
                // Cleared only when the end marker is first shown, so the mark no longer follows
                // the boarded passenger.
                targetForMinimap = null;
            }
            // A destroyed car sends the stage back to NONE with the passenger still hidden; the
            // distance check below can show them again at the spot where they boarded.
            if (passenger_Car.CurrentHealth <= 0)
            {
                stageQuest = STAGE_QUEST.NONE;
                return;
            }

            // Drop-off happens when the car is within distanceToCar (5 by default) of the end
            // marker.
            if (Vector3.Distance(positions[indexPosition].endPosition.transform.position, tr_playerCar.position) <= distanceToCar)
            {
                Destroy(tr_passenger.gameObject.GetComponent<TargetArrowNPC>());
                tr_passenger.gameObject.AddComponent<IsCameraFarAwayThenDestroyNPC>();
                GetOutPassenger();
                IndicateObjOnMap ind = tr_passenger.GetComponent<IndicateObjOnMap>();
                if (ind)
                {
                    ind.enabled = false;
                    DestroyImmediate(ind);
                }
                positions[indexPosition].endPosition.SetActive(false);

                // Pays money gold, 100 by default, once per drop-off.
                AchievementsManager.AddGold(money);
                
                if (AchievementsUI.Instance)
                {
                    // Shown only when AchievementsUI.Instance exists; the text is the localized
                    // idMessageComplite string plus a space and the amount. It stays for 3
                    // seconds, with ShowProfileWindow passed as the callback.
                    UINotification.ShowNotification(null, XLocalization.Get(idMessageComplite) + " " + money.ToString(), 3f, false, AchievementsUI.Instance.ShowProfileWindow, UINotificationParameters.TopSmall);
                }
                // The stage stays TAKE_PASSENGER during the wait; ActiveSubQuest resets it to
                // NONE.
                isWaitNextCar = true;
            }
        }

        // Every 0.3 s of accumulated frame time, a passenger who has not boarded is hidden beyond
        // 50 units of the camera (2500 squared) and shown again within it.
        if (stageQuest == STAGE_QUEST.NONE || stageQuest == STAGE_QUEST.GO_TO_PASSENGER)
        {
            _lastTimeFindDisatanceToPassanger += Time.deltaTime;
            if (_lastTimeFindDisatanceToPassanger >= 0.3f)
            {
                _lastTimeFindDisatanceToPassanger = 0;
                if (tr_passenger)
                {
                    if (!_mainCamera)
                    {
                        // Camera.main is looked up only when the cached transform is missing or
                        // destroyed.
                        _mainCamera = Camera.main.transform;
                    }
                    if (tr_passenger.gameObject.activeSelf)
                    {
                        if ((_mainCamera.position - tr_passenger.position).sqrMagnitude > 50 * 50)
                        {
                            tr_passenger.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if ((_mainCamera.position - tr_passenger.position).sqrMagnitude <= 50 * 50)
                        {
                            tr_passenger.gameObject.SetActive(true);
                        }
                    }
                }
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
    /// Advances to the next pair and hides every marker; past the end it wraps to 0 and returns
    /// false.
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

    private void ActiveSubQuest()
    {
        stageQuest = STAGE_QUEST.NONE;

        // Running out of pairs just restarts from the first, so with 3 pairs the indices go 0, 1,
        // 2, 0, 1 and on.
        if (!NextDataPositions())
        {
            indexPosition = 0;
        }
        var obj = SpawnHuman(positions[indexPosition].startPosition.transform.position);

        passenger_charLige = obj.GetComponent<CharLife>();
        tr_passenger = obj.transform;

        botAIChar = obj.GetComponent<AICharacter>();
        _thirdPersonCharacter = null;
        _aiCharacter = null;

        // Picks up the car the player is in, if any; leaving a car clears _targetCar.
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
        // Random.Range(0, 100) returns 0 to 99, so the left side (-1) wins for 51 of 100 values.
        float right = UnityEngine.Random.Range(0, 100) <= 50 ? -1f : 1f;
        tr_passenger.transform.position = new Ray(carPosition, tr_playerCar.right).GetPoint(1.5f * right);
        tr_passenger.gameObject.SetActive(true);
    }

    /// <summary>
    /// Any car the Player-tagged character enters becomes the taxi and sets GO_TO_PASSENGER,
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
            _targetCar = null;
            // A boarded passenger is let out before tr_playerCar is cleared, since GetOutPassenger
            // reads it, and must be picked up again.
            if (stageQuest == STAGE_QUEST.TAKE_PASSENGER)
            {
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
}
