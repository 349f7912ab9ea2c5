/*
 * Runs a checkpoint race between the player's car and the AI cars in carsInRace, and reports the
 * result to the BaseQuest on the same object. Awake publishes the component as the static instance
 * that RaceTimer and StartRacing call into. The player's car is read from the RCC camera in Start
 * and then followed through the traffic get-in and get-out events. Once StartRacing sets started,
 * Update refreshes a "position/total" text at a fixed interval and checkpoint triggers are acted
 * on. The player must take checkpoints in sibling order, each one opening the next, and whichever
 * car reaches a finish point first decides between Winner and GameOver.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace Quest.Racing
{
    public class RaceGame : MonoBehaviour
    {
        public static RaceGame instance;
        [SerializeField]
        private Text _positionText;
        [SerializeField]
        private float _positionTextUpdateFrequency = 1f;

        /// <summary>
        /// Parent whose children are the checkpoints in race order; their sibling indices are the
        /// positions compared in UpdatePositions and OnEventTriggerEnter.
        /// </summary>
        public GameObject goCheckPoints;
        private float _nextUpdate;
        public bool needToFinish = true;
        private bool started = false;

        public AudioSource audioSource;
        public AudioClip speedUp;

        public GameObject[] carsInRace;
        private GameObject carFirst;

        /// <summary>
        /// Player's current car, or null while the player is on foot; it is the car whose
        /// checkpoints count and the reference for distance ties.
        /// </summary>
        private Transform _targetCar;
        //Events
        public RaceEvents OnEndRace = new RaceEvents();
        public UnityEvent OnStartRace;

        private int _indexPoinInPath = 0;

        void Awake()
        {
            instance = this;
        }
        void Start()
        {
            GetCheckPoint.OnEvenetTriggerEnter.AddListener(OnEventTriggerEnter);

            RCC_Camera camera = Camera.main.GetComponentInParent<RCC_Camera>();
            // If the camera is disabled or follows no car, _targetCar stays null until an
            // OnGetInTheCar event supplies it.
            if (camera.enabled && (camera.playerCar != null))
            {
                _targetCar = camera.playerCar;
            }
        }
        void OnEnable()
        {
            TrafficEventMaster.Instance.OnGetInTheCar += OnGetInTheCar;
            TrafficEventMaster.Instance.OnGetOutTheCar += OnGetOutTheCar;
        }

        void OnDisable()
        {
            if (TrafficEventMaster.Instance)
            {
                TrafficEventMaster.Instance.OnGetInTheCar -= OnGetInTheCar;
                TrafficEventMaster.Instance.OnGetOutTheCar -= OnGetOutTheCar;
            }
        }
        void OnDestroy()
        {
            GetCheckPoint.OnEvenetTriggerEnter.RemoveListener(OnEventTriggerEnter);
        }
        void Update()
        {
            if (started)
            {
                _positionText.gameObject.SetActive(true);
                // Time.time is already above the initial 0, so the first started frame updates at
                // once; later updates are at least _positionTextUpdateFrequency seconds apart.
                if (_nextUpdate < Time.time)
                {
                    UpdatePositions();
                    _nextUpdate = Time.time + _positionTextUpdateFrequency;
                }
            }
            else
            {
                _positionText.gameObject.SetActive(false);
            }
        }

        private void OnGetInTheCar(CharLife charLife, CarLife carLife)
        {
            if (charLife.gameObject.tag == "Player")
            {
                _targetCar = carLife.transform;
            }
        }
        private void OnGetOutTheCar(CharLife charLife, CarLife carLife)
        {
            if (charLife.gameObject.tag == "Player")
            {
                _targetCar = null;
            }
        }
        private void UpdatePositions()
        {
            Transform currentCheckPoint = null;
            // The first enabled collider is the checkpoint now open to the player, because each
            // hit disables the current collider and enables the next one.
            foreach (var item in goCheckPoints.GetComponentsInChildren<Collider>())
            {
                if (item.enabled)
                {
                    currentCheckPoint = item.transform;
                    break;
                }
            }
            // Past the last checkpoint none is enabled, and the position last shown stays.
            if (currentCheckPoint == null)
                return;
            // Starts at 1 and adds one for each AI car ahead. An AI car whose controller target is
            // a later checkpoint is ahead, and one heading for the same checkpoint is ahead only
            // if it is closer to it than the player. Example: the player's open checkpoint is 4;
            // one AI car targets 5, one targets 4 at 20 m against the player's 35 m, and one
            // targets 3; this gives 3 and the text "3/4". The total adds one for the player.
            int racePosition = 1;
            foreach (var item in carsInRace)
            {
                Transform target = item.GetComponent<RCC_AICarController>().target;
                if (target.GetSiblingIndex() > currentCheckPoint.GetSiblingIndex())
                {
                    racePosition += 1;
                }
                else if (target.GetSiblingIndex() == currentCheckPoint.GetSiblingIndex())
                {
                    if (_targetCar != null)
                    {
                        float playerDistance = (_targetCar.position - currentCheckPoint.transform.position).magnitude;
                        float aiDistance = (item.transform.position - currentCheckPoint.transform.position).magnitude;
                        if (playerDistance > aiDistance)
                        {
                            racePosition += 1;
                        }
                    }
                }
            }
            _positionText.text = string.Format("{0}/{1}", racePosition, carsInRace.Length + 1);
        }

        /// <summary>
        /// Accepts the player's car and each car in carsInRace; while no player car is known it
        /// returns false for every car, AI cars included.
        /// </summary>
        private bool CheckCars(GameObject car)
        {
            if (_targetCar == null)
                return false;

            if (car == _targetCar.gameObject)
            {
                return true;
            }
            foreach (var item in carsInRace)
            {
                if (car == item)
                {
                    return true;
                }
            }
            return false;
        }

        void OnEventTriggerEnter(GetCheckPoint getWayPoint, GameObject car, MeshRenderer meshRenderer)
        {
            if (!started || !CheckCars(car))
                return;

            bool isPlayerCar = car.transform == _targetCar;

            if (isPlayerCar)
            {
                Transform currentTransform = getWayPoint.transform;
                // The checkpoint must be a direct child of goCheckPoints at the index the player
                // needs next. Example: after two checkpoints the index is 2, so hitting child 3 or
                // re-entering child 1 returns with no effect.
                if ((currentTransform.parent == goCheckPoints.transform)
                    && (currentTransform.GetSiblingIndex() == _indexPoinInPath))
                {
                    _indexPoinInPath += 1;
                }
                else
                    return;
            }

            bool isFinishPoint = getWayPoint.isFinishPoint;

            // AI cars are not held to checkpoint order; at a finish point one gets a CarStop
            // component, added only if it has none yet.
            if (!isPlayerCar)
            {
                if (isFinishPoint)
                {
                    if (!car.GetComponent<CarStop>())
                        car.AddComponent<CarStop>();
                }
            }

            // Hides and deactivates the checkpoint just taken, then opens the next sibling's
            // renderer (on itself, else on a child), sphere collider and map marker, plus the
            // marker of the one after it. Example: with five checkpoints, hitting index 3 opens
            // index 4 and no further marker.
            if (isPlayerCar)
            {
                audioSource.PlayOneShot(speedUp);
                meshRenderer.enabled = false;
                getWayPoint.GetComponent<Collider>().enabled = false;
                getWayPoint.GetComponent<IndicateObjOnMap>().enabled = false;
                Transform currentTransform = getWayPoint.transform;
                int countSibling = currentTransform.parent.childCount;
                int currentIndex = currentTransform.GetSiblingIndex();
                int nextIndex = currentIndex + 1;
                if (nextIndex < countSibling)
                {
                    Transform nextCheckPoint = currentTransform.parent.GetChild(nextIndex);
                    if (nextCheckPoint.GetComponent<MeshRenderer>() != null)
                        nextCheckPoint.GetComponent<MeshRenderer>().enabled = true;
                    else
                        nextCheckPoint.GetComponentInChildren<MeshRenderer>().enabled = true;
                    nextCheckPoint.GetComponent<SphereCollider>().enabled = true;
                    nextCheckPoint.GetComponent<IndicateObjOnMap>().enabled = true;
                    if (nextIndex < countSibling - 1)
                    {
                        Transform checkPointAfterNext = currentTransform.parent.GetChild(nextIndex + 1);
                        checkPointAfterNext.GetComponent<IndicateObjOnMap>().enabled = true;
                    }
                }
            }
            // Only the first finisher is recorded, so an AI car finishing earlier turns the
            // player's later finish into GameOver.
            if (isFinishPoint && !carFirst)
            {
                carFirst = car;
            }
            if (isFinishPoint)
            {
                if (isPlayerCar)
                {
                    if (carFirst == car)
                    {
                        Winner();
                    }
                    else
                        GameOver();
                }
            }
        }
        public void Winner()
        {
            // With needToFinish false, a win neither raises OnEndRace nor completes the quest.
            if (needToFinish)
            {
                OnEndRace.Invoke(true);
                this.GetComponent<BaseQuest>().Completed(true);
            }
        }
        /// <summary>
        /// RaceTimer also calls this when its countdown runs out.
        /// </summary>
        public void GameOver()
        {
            OnEndRace.Invoke(false);
            this.GetComponent<BaseQuest>().Completed(false);
        }

        public void StartRacing()
        {
            OnStartRace.Invoke();
            started = true;
        }

        [Serializable]
        public class RaceEvents : UnityEvent<bool> { }
    }
}
