/*
 * Runs a tailing quest in which the NPC walks a path and the player must follow it within a
 * distance band. Each frame the distance is shown on a slider and sorted into a band. A band
 * change restarts a timer and hides the message. Lingering too close or too far longer than
 * timeZone, or coming very close at all, makes the NPC attack, shows a message and fails the quest
 * 3 s later through Invoke. The NPC reaching its path's end completes the quest.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RunningToPath))]
[RequireComponent(typeof(AICharacter))]
public class QuestSpyToNPC : MonoBehaviour
{
    

    [SerializeField]
    private float timeZone = 10f;
    /// <summary>
    /// Also the slider's maximum, so the bar stays full beyond this distance.
    /// </summary>
    public float _distanceFarAlert = 30f;
    public float _distanceCloseAlert = 10f;


    private const string _tagPlayer = "Player";

    private const string _msgVeryClose = "You are too close";
    private const string _msgVeryFar = "You are too far";
    private const string _msgNoticed = "You were seen";
    private const string _msLostTarget = "You have lost your target";

    private const string _prefabNameMessage = "CanvasTextMessage";
    private const string _canvasSliderPrefab = "CanvasSlider";

    private AICharacter _aiCharacter;
    private RunningToPath _runningToPath;
    

    private Transform _player;

    private float lastTimeZone = 0;
    /// <summary>
    /// Starts as FarDistance, the enum default, so a player already far away on the first frame
    /// builds up time with no band change to reset it.
    /// </summary>
    private TypeDistance lastTypeDistance;

    private GameObject _goMessage;
    private Slider _slider;
    private Text _textMessage;
    private bool isWayteClose;
    private const string bottomMsg = "Spy_BottomMessage";

    private enum TypeDistance
    {
        FarDistance, CloseDistance, VeryCloseDistance,DefaultDistance
    }
    private void OnEndPoint(Transform point)
    {
        HideMessage();
        CompleteQuest(true);
        this.enabled = false;
    }
    // Use this for initialization
    private void Start()
    {
        _aiCharacter = GetComponent<AICharacter>();
        _runningToPath = GetComponent<RunningToPath>();
        _runningToPath.onEnterEndPoint.AddListener(OnEndPoint);
        // The slider canvas, the message canvas and this NPC each get
        // IsQuestCompleteThenDestroyGO; it is added to the NPC only if absent.
        _slider = Instantiate(Resources.Load<GameObject>(_canvasSliderPrefab)).GetComponentInChildren<Slider>();
        _slider.maxValue = _distanceFarAlert;
        _slider.transform.root.gameObject.AddComponent<IsQuestCompleteThenDestroyGO>();

        if (!GetComponent<IsQuestCompleteThenDestroyGO>())
            gameObject.AddComponent<IsQuestCompleteThenDestroyGO>();

        _goMessage = Instantiate(Resources.Load<GameObject>(_prefabNameMessage));
        _goMessage.AddComponent<IsQuestCompleteThenDestroyGO>();

        // If several child Texts carry the bottomMsg name, the last one found is used.
        foreach (var item in _goMessage.GetComponentsInChildren<Text>())
        {
            if (item.gameObject.name == bottomMsg)
            {
                _textMessage = item;
            }
        }
        HideMessage();
    }

    private void FaileQuest()
    {
        this.enabled = false;
        HideMessage();
        CompleteQuest(false);
    }
   
    private void Update()
    {
        // After the very-close case, Update does nothing more, so the attack and the delayed
        // failure start only once.
        if (isWayteClose) return;

        if (transform == null) { CompleteQuest(false); }

        if (_player == null)
        {       
            GameObject goPlayer = GameObject.FindGameObjectWithTag(_tagPlayer);
            if (goPlayer == null) return;

            _player = goPlayer.transform;
        }

        if (_slider)
        {
            _slider.value = (_player.position - transform.position).magnitude;
        }

        TypeDistance typeDistance = GetTypeDistance(_player);
        // On a band change, each band gets a fresh timeZone allowance, and hiding the message lets
        // ShowMessage put up new text.
        if (lastTypeDistance != typeDistance)
        {
            lastTypeDistance = typeDistance;
            lastTimeZone = 0f;
            HideMessage();
            print(typeDistance.ToString());
        }
        else
        {
            lastTimeZone += Time.deltaTime;    
        }
       
        switch (typeDistance)
        {
            // The NPC leaves its path, attacks, and shows the "seen" message with the message's
            // countdown hidden. The band change that led here has already hidden any earlier
            // message.
            case TypeDistance.VeryCloseDistance:
                {
                    isWayteClose = true;
                    _runningToPath.enabled = false;
                    _aiCharacter.Attack(_player.transform);
                    ShowMessage(2);
                    _goMessage.GetComponentInChildren<TimerCloseQuest>().gameObject.SetActive(false);
                    Invoke("FaileQuest", 3);
                    break;
                }

            case TypeDistance.CloseDistance:
                {
                    // Example with timeZone 10: at 6 m the "too close" message shows for the first
                    // 10 s in that band, after which the NPC attacks and the quest fails 3 s
                    // later.
                    if (lastTimeZone < timeZone)
                    {
                        ShowMessage(0);
                    }
                    else
                    {
                        enabled = false;
                        _runningToPath.enabled = false;
                        _aiCharacter.Attack(_player.transform);
                        HideMessage();
                        ShowMessage(2);
                        Invoke("FaileQuest", 3);
                        return;
                    }
                    break;
                }
            case TypeDistance.DefaultDistance:
                {
                    break;
                }
            case TypeDistance.FarDistance:
                {
                    if (lastTimeZone < timeZone)
                    {
                        ShowMessage(1);
                    }
                    else
                    {
                        enabled = false;
                        _runningToPath.enabled = false;
                        _aiCharacter.Attack(_player.transform);
                        HideMessage();
                        ShowMessage(3);
                        Invoke("FaileQuest", 3);
                       enabled = false;
                     }

                    break;
                }
        }
    }

    private TypeDistance GetTypeDistance(Transform target)
    {
        // Squared distances avoid a square root. Below 5 (about 2.24 m) is very close, below 100
        // for a 10 m alert is close, above 900 for 30 m is far. Example: 20 m gives 400, which is
        // the default band.
        if ((transform.position - target.position).sqrMagnitude < 5.0f)
        
            return TypeDistance.VeryCloseDistance;
        

        if ((transform.position - target.position).sqrMagnitude < _distanceCloseAlert * _distanceCloseAlert)
        
            return TypeDistance.CloseDistance;
        

        if ((transform.position - target.position).sqrMagnitude > _distanceFarAlert * _distanceFarAlert)
        
            return TypeDistance.FarDistance;
        

        return TypeDistance.DefaultDistance;
    }

    #region Messages
    private void HideMessage()
    {
        _goMessage.SetActive(false);
    }
    private void ShowMessage(int typeMessage)
    {
        // Text is only set while the message is hidden, so a showing message is never replaced;
        // callers hide it first to change it.
        if (!_goMessage.activeSelf)
        {
            string text = string.Empty;
            switch (typeMessage)
            {
                case 0:
                    {
                        text = _msgVeryClose;
                        break;
                    }
                case 1:
                    {
                        text = _msgVeryFar;
                        break;
                    }
                case 2:
                    {
                        text = _msgNoticed;
                        break;
                    }
                case 3:
                    {
                        text = _msLostTarget;
                        break;
                    }
            }
            _textMessage.text = XLocalization.Get(text);
            _goMessage.SetActive(true);
        }
    }
    #endregion

    private void CompleteQuest(bool state)
    {
        // Reports to the first BaseQuest found in the scene; if there is none, the result is
        // dropped.
        BaseQuest quest = FindObjectOfType<BaseQuest>();
        if (quest)
            quest.Completed(state);
    }
}
