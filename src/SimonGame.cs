/*
 * Runs a memory game. A private Core holds three stages that replay growing prefixes of one random
 * three-button sequence, and SimonGame turns its events into UI. For each stage the buttons are
 * locked, the sequence blinks, and each click is then checked by Core.TryPlayerMove. A wrong click
 * costs _timeForfeit seconds from the TimerBomb and the quest, then restarts with a new sequence.
 * Finishing the third stage fills the lamps and raises onGameComplete. _workingCoroutine and the
 * timer's status block clicks during a replay or penalty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SimonGame : MonoBehaviour
{
    [SerializeField]
    private RectTransform _panelButtons;

    [SerializeField]
    private PanelLamps _panelLamps;

    private List<UnityAction> _listActionOnCClick = new List<UnityAction>();
    private TimerBomb _timerBomb;
    private Core _game;
    private bool _workingCoroutine;
    private Transform[] _lastButtons;

    [SerializeField]
    private GameObject _panelHint;

    [SerializeField]
    private GameObject _panelLock;

    [SerializeField]
    private float _timeForfeit = 15;

    [SerializeField]
    private float _deleayStart = 1;

    public UnityEvent onGameComplete = new UnityEvent();

    [ContextMenu("Complete")]
    public void InspectorComplete()
    {
        OnWinGame();
    }

    // Use this for initialization
    private void Start()
    {
        _timerBomb = FindObjectOfType<TimerBomb>();
        MakeActionsClick(_panelButtons);
        // Time stays frozen until OnCliclTutorialBtn sets timeScale to 1, and the scaled waits in
        // the coroutines do not advance while it is zero.
        Time.timeScale = 0;
    }

    public void StartGame()
    {
        _game = new Core();
        _game.onWinGame.AddListener(OnWinGame);
        _game.onGameOver.AddListener(OnGameOver);
        _game.onNextStage.AddListener(OnNextStage);
        _game.onNextItem.AddListener(OnNextItem);

        _game.StartGame(_panelButtons);
    }

    private void OnWinGame()
    {
        StartCoroutine(ProgressUIUpdate(3, true));
    }

    private void OnGameOver()
    {
        // Presses wait for the new game's replay, so a second wrong press is not a second game over.
        _workingCoroutine = true;
        StartCoroutine(ProcessGameOver());
    }

    private void OnNextStage(Transform[] buttons)
    {
        // Kept so a game over can wait for these buttons' blinks to end.
        _lastButtons = buttons;
        _workingCoroutine = true;
        // Core has already raised Stage, so the first replay of a game uses 0 and later ones 1 and
        // 2, matching the completed stages shown on the lamps.
        StartCoroutine(ProgressUIUpdate(_game.Stage, buttons));
    }

    private void OnNextItem(Transform button)
    {
    }

    private void OnClick(Transform self)
    {
        if (_workingCoroutine || !_timerBomb.StatusDoneCorutineTimer)
        {
            return;
        }
        // Turning the blink off before on lets a press on a still-blinking button start it again;
        // the press is checked by Core afterwards.
        var blink = self.GetComponent<SelectImage>();
        if (blink.enabled)
        {
            blink.enabled = false;
        }
        blink.enabled = true;

        _game.TryPlayerMove(self);
    }

    private void MakeActionsClick(Transform panelButtons)
    {
        for (int i = 0, iMax = panelButtons.childCount; i < iMax; i++)
        {
            var button = panelButtons.GetChild(i).GetComponent<Button>();
            var component = button.gameObject.AddComponent<ButtonSender>();
            // Each button gets a ButtonSender that passes the button's transform to OnClick, and
            // its highlight starts off.
            component.onCLick.AddListener(OnClick);
            button.gameObject.GetComponent<SelectImage>().enabled = false;
        }
    }

    private void DisableAllBlink()
    {
        for (int i= 0,iMax = _panelButtons.childCount; i < iMax; i++)
        {
            _panelButtons.GetChild(i).GetComponent<SelectImage>().enabled = false;
        }
    }

    private IEnumerator ProgressUIUpdate(int stage, Transform[] buttons)
    {
        // The hint is hidden when the replay after the first completed stage begins.
        if (_game.Stage == 1 && _panelHint.activeSelf)
        {
            _panelHint.gameObject.SetActive(false);
        }

        // Skipped for stage 0, a new game, where no click precedes the replay.
        if (stage > 0)
        {
            //Подождем чтобы приостановить последний кликнутый блик
            yield return new WaitForSeconds(1.5f);
        }

        _panelLock.SetActive(true);

        bool someActiveButton = true;
        // Waits until none of the stage's buttons is blinking, relying on SelectImage turning
        // itself off when its blink ends.
        do
        {
            someActiveButton = false;
            foreach (var button in buttons)
            {
                var blink = button.GetComponent<SelectImage>();
                if (blink.enabled)
                {
                    someActiveButton = true;
                    break;
                }
            }

            yield return new WaitForEndOfFrame();
        }

        while (someActiveButton);

        DisableAllBlink();

        _panelLamps.Progress = stage;

        yield return new WaitForSeconds(1f);

        // Buttons blink one at a time in press order, each after the previous highlight has
        // switched off.
        for (int i = 0; i <= buttons.Length - 1; i++)
        {
            var nextButton = buttons[i];
            var blink = nextButton.GetComponent<SelectImage>();
            blink.enabled = true;
            while (blink.enabled)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // Clicks are accepted again half a second before the lock panel hides.
        _workingCoroutine = false;
        yield return new WaitForSeconds(.5f);
        _panelLock.SetActive(false);
        yield return new WaitForSeconds(.5f);
    }

    private IEnumerator ProgressUIUpdate(int newValue, bool isWinner)
    {
        // With isWinner false it only sets the lamps, which ProcessGameOver uses with 0 to clear
        // them.
        _panelLamps.Progress = newValue;
        yield return new WaitForSeconds(0.5f);
        if (isWinner)
        {
            onGameComplete.Invoke();
        }
    }

    private IEnumerator ProcessGameOver()
    {
        bool someActiveButton = true;
        do
        {
            someActiveButton = false;
            foreach (var button in _lastButtons)
            {
                var blink = button.GetComponent<SelectImage>();
                if (blink.enabled)
                {
                    someActiveButton = true;
                    break;
                }
            }

            yield return new WaitForEndOfFrame();
        }

        while (someActiveButton);

        // The penalty animation runs to its end before the quest is charged and a new game starts.
        yield return _timerBomb.DecreaseTime(_timeForfeit);

        var quest = FindObjectOfType<BaseQuest>();
        quest.DecreasedTime(_timeForfeit);

        Destroy(_game);
        // The new Core raises onNextStage at once, so its replay starts with stage 0 while this
        // coroutine resets the lamps to 0.
        StartGame();
        yield return ProgressUIUpdate(0, false);
    }

    public void OnCliclTutorialBtn()
    {
        Time.timeScale = 1;
    }

    private class Core : UnityEngine.Object
    {
        public UnityEvent onWinGame = new UnityEvent();
        public UnityEvent onGameOver = new UnityEvent();
        public NextStageEvent onNextStage = new NextStageEvent();
        public NextItemEvent onNextItem = new NextItemEvent();

        private Stack<Stack<Transform>> _sequenceStack = new Stack<Stack<Transform>>();
        private Stack<Transform> _sequenceCurrent;
        private Transform lastTransform;
        private int _stage = 0;

        public void StartGame(Transform panelButtons)
        {
            // index2 always differs from index1 and index3 from index2, but index3 may equal
            // index1, so A, B, A can occur; the loops need at least two buttons to finish.
            var index1 = UnityEngine.Random.Range(0, panelButtons.childCount);
            int index2;
            do
            {
                index2 = UnityEngine.Random.Range(0, panelButtons.childCount);
            }

            while (index1 == index2);

            int index3;
            do
            {
                index3 = UnityEngine.Random.Range(0, panelButtons.childCount);
            }

            while (index3 == index2);

            Transform[] buttons = new[] { panelButtons.GetChild(index1), panelButtons.GetChild(index2), panelButtons.GetChild(index3) };


            // Stacks pop in reverse push order. Pushing buttons 2, 1, 0 makes buttons[0] the first
            // expected press. Pushing the three-, two- then one-button stages makes the one-button
            // stage pop first.
            Stack<Transform> stageButtons = new Stack<Transform>();
            stageButtons = new Stack<Transform>();
            stageButtons.Push(buttons[2]);
            stageButtons.Push(buttons[1]);
            stageButtons.Push(buttons[0]);
            _sequenceStack.Push(stageButtons);

            stageButtons = new Stack<Transform>();
            stageButtons.Push(buttons[1]);
            stageButtons.Push(buttons[0]);
            _sequenceStack.Push(stageButtons);

            stageButtons = new Stack<Transform>();
            stageButtons.Push(buttons[0]);
            _sequenceStack.Push(stageButtons);


            _sequenceCurrent = _sequenceStack.Pop();
            // ToArray lists a Stack from top to bottom, so the replay order is the press order.
            onNextStage.Invoke(_sequenceCurrent.ToArray());
        }

        public void TryPlayerMove(Transform clickTransform)
        {
            // For a stage A, B: pressing A pops it and reports B as next. Pressing B empties the
            // stage, raises _stage, and either moves on or wins after the third stage. Any other
            // press is a game over without popping.
            if (_sequenceCurrent.Peek() == clickTransform)
            {
                _sequenceCurrent.Pop();
                if (_sequenceCurrent.Count <= 0)
                {
                    _stage++;
                    if (_sequenceStack.Count == 0)
                    {
                        onWinGame.Invoke();
                    }
                    else
                    {
                        _sequenceCurrent = _sequenceStack.Pop();
                        onNextStage.Invoke(_sequenceCurrent.ToArray());
                    }
                }
                else
                {
                    onNextItem.Invoke(_sequenceCurrent.Peek());
                }
            }
            else
            {
                onGameOver.Invoke();
            }
        }

        public int Stage
        {
            get { return _stage; }
        }

        public class NextStageEvent : UnityEvent<Transform[]>
        {
        }

        public class NextItemEvent : UnityEvent<Transform>
        {
        }
    }
}
