/*
 * Implements a start zone. When the player's car stays in its trigger and is nearly stopped, the
 * car is frozen and a countdown is shown. Update then counts down one step per second with tick
 * sounds. At zero it unfreezes the car, calls RaceGame.instance.StartRacing, opens the first
 * checkpoint, hides the zone's own renderer, removes this component and raises OnStarted. The
 * player's car comes from the RCC camera and from the traffic get-in and get-out events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quest.Racing
{
    public class StartRacing : MonoBehaviour
    {
        public int timeToStart = 5;
        public Text textTime;
        public Transform textTimePosition;
        public Vector3 textTimeScale;
        private float lastTime = 0f;

        public AudioSource audioSource;
        public AudioClip startTickSound;
        public AudioClip finalTickSound;

        public GetCheckPoint firstGetCheckPoint;
        public System.Action OnStarted;

        public Transform exactCar;
        /// <summary>
        /// Set once the traffic handlers are attached; Awake tries first, and OnTriggerStay retries
        /// if the traffic event source did not exist yet.
        /// </summary>
        private bool _subScribe;
        private bool _isStarting;
        private float lastTimeOnTriggerStay;
        private Transform _targetCar;

        private void Awake()
        {
            if ((!_subScribe) && TrafficEventMaster.Instance)
            {
                _subScribe = true;
                TrafficEventMaster.Instance.OnGetInTheCar += OnGetInTheCar;
                TrafficEventMaster.Instance.OnGetOutTheCar += OnGetOutTheCar;
            }
        }
        // Use this for initialization
        void Start()
        {
            
        }
        private void OnDisable()
        {
            if (TrafficEventMaster.Instance)
            {
                TrafficEventMaster.Instance.OnGetInTheCar -= OnGetInTheCar;
                TrafficEventMaster.Instance.OnGetOutTheCar -= OnGetOutTheCar;
            }
        }
        // Update is called once per frame
        void Update()
        {
            lastTime += Time.deltaTime;
            // Each tick plays startTickSound while timeToStart is above 1 and finalTickSound
            // otherwise, then shows the new value. Starting from 5, the display reads 4, 3, 2, 1,
            // 0, and the final sound plays on the tick that reaches 0.
            if (lastTime >= 1)
            {
                lastTime = 0;
                if (timeToStart > 1)
                    audioSource.PlayOneShot(startTickSound);
                else
                    audioSource.PlayOneShot(finalTickSound);
                timeToStart -= 1;
                textTime.text = timeToStart.ToString();
                // Opens the first checkpoint through its renderer in children, its map marker and
                // its sphere collider, the same parts RaceGame toggles for later checkpoints.
                if (timeToStart == 0)
                {
                    this.enabled = false;
                    EnableMovingCar();
                    RaceGame.instance.StartRacing();
                    firstGetCheckPoint.GetComponentInChildren<MeshRenderer>().enabled = true;
                    firstGetCheckPoint.GetComponent<IndicateObjOnMap>().enabled = true;
                    firstGetCheckPoint.GetComponent<SphereCollider>().enabled = true;
                    GetComponentInChildren<MeshRenderer>().enabled = false;
                    DestroyImmediate(this);
                    if (OnStarted != null)
                        OnStarted();
                    textTime.text = string.Empty;
                    // Moves the text back to textTimePosition's local position at unit scale.
                    textTime.rectTransform.localPosition = textTimePosition.GetComponent<RectTransform>().localPosition;
                    textTime.rectTransform.localScale = Vector3.one;
                }
            }
        }

        private void FindPlayerCar()
        {
            RCC_Camera camera = Camera.main.GetComponentInParent<RCC_Camera>();
            if (camera.enabled && (camera.playerCar != null))
            {
                _targetCar = camera.playerCar;
            }
        }

        void OnTriggerStay(Collider other)
        {
            // Checks at most once per second, and no more once the countdown has started (_isStarting).
            if ((Time.time - lastTimeOnTriggerStay) < 1)
                return;
            lastTimeOnTriggerStay = Time.time;
            if (_isStarting)
            {
                return;
            }
            Vector3 velocity = other.GetComponentInParent<Rigidbody>().velocity;
            // Any velocity component above 0.05 in magnitude means the car is still moving, and it
            // waits for the next check.
            if ((Mathf.Abs(velocity.x) > 0.05f) || (Mathf.Abs(velocity.y) > 0.05f) || (Mathf.Abs(velocity.z) > 0.05f))
            {
                return;
            }
            FindPlayerCar();
            if ((!_subScribe) && TrafficEventMaster.Instance)
            {
                _subScribe = true;
                TrafficEventMaster.Instance.OnGetInTheCar += OnGetInTheCar;
                TrafficEventMaster.Instance.OnGetOutTheCar += OnGetOutTheCar;
            }
            // Only the root of the colliding object counts, so it must be the player's car object
            // itself; if exactCar is set, that car must also be exactCar.
            if (other.transform.root == _targetCar)
            {
                if (exactCar == null)
                {
                    _isStarting = true;
                    GetComponent<IndicateObjOnMap>().enabled = false;
                    this.enabled = true;
                    // A kinematic rigidbody keeps physics from moving the car during the
                    // countdown.
                    DisableMovingCar();
                    textTime.text = timeToStart.ToString();
                    textTime.enabled = true;
                }

                else if (_targetCar == exactCar)
                {
                    _isStarting = true;
                    GetComponent<IndicateObjOnMap>().enabled = false;
                    this.enabled = true;
                    DisableMovingCar();
                    textTime.text = timeToStart.ToString();
                    textTime.enabled = true;
                }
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
        private void DisableMovingCar()
        {
            _targetCar.GetComponent<Rigidbody>().isKinematic = true;
        }
        private void EnableMovingCar()
        {
            _targetCar.GetComponent<Rigidbody>().isKinematic = false;
        }
    }
}
