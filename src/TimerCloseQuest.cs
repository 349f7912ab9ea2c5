/*
 * Shows a quest time limit as mm:ss on this object's Text and fails the quest through the scene's
 * BaseQuest at zero. The starting value is read from timeInSeconds in Awake and restored on each
 * enable or by ResetTime. DecreaseTime is a coroutine that takes time off quickly while the text
 * turns red.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerCloseQuest : MonoBehaviour
{
    private Text _text;
    public float timeInSeconds = 10f;

    private float _lastTime = 0;

    private float timeDefault;
    private bool _workingCorutine;
    private bool isDoneTimer = true;

    void Awake()
    {
        _text = GetComponent<Text>();
        timeDefault = timeInSeconds;
    }

    void OnEnable()
    {
        _workingCorutine = false;
        _lastTime = 0;
        timeInSeconds = timeDefault;
        int minunts = (int)(timeInSeconds / 60f);
        float seconds = timeInSeconds - minunts * 60;
        _text.text = string.Format("{0:00}:{1:00}", minunts, seconds);
    }
    void Update()
    {
        if (_workingCorutine)
        {
            // Set when the limit expires; it stays set until the next enable or the end of
            // DecreaseTime.
            _lastTime = 0;
            return;
        }

        _lastTime += Time.deltaTime;
        if (_lastTime >= 1)
        {
            _lastTime = 0;
            timeInSeconds -= 1;
            int minunts = (int)(timeInSeconds / 60f);
            float seconds = timeInSeconds - minunts * 60;
            _text.text = string.Format("{0:00}:{1:00}", minunts, seconds);
            if (timeInSeconds <= 0)
            {
                enabled = false;
                _workingCorutine = true;
                CompleteQuest(false);
            }
        }
    }

    public void ResetTime()
    {
        _lastTime = 0;
        timeInSeconds = timeDefault;
    }

    private void CompleteQuest(bool state)
    {
        BaseQuest quest = FindObjectOfType<BaseQuest>();
        if (quest)
            quest.Completed(state);
    }

    public bool StatusDoneCorutineTimer { get { return isDoneTimer; } }
    /// <summary>
    /// Moves the time toward timeInSeconds minus deltaTime, clamped at 0, at 10 s per real second.
    /// Example: from 10 with deltaTime 3, it aims at 7 and takes about 0.3 s; the loop stops once
    /// within 0.1, so the value can stay slightly above 7. StatusDoneCorutineTimer reads false
    /// while it runs.
    /// </summary>
    public System.Collections.IEnumerator DecreaseTime(float deltaTime)
    {
        isDoneTimer = false;
        float endValue = timeInSeconds - deltaTime;
        if (endValue < 0) endValue = 0;
        Color lastColor = _text.color;
        _text.color = Color.red;

        while (Mathf.Abs(timeInSeconds - endValue) >= 0.1f)
        {
            timeInSeconds = Mathf.MoveTowards(timeInSeconds, endValue, Time.deltaTime * 10f );
            int minunts = (int)(timeInSeconds / 60f);
            float seconds = timeInSeconds - minunts * 60;
            _text.text = string.Format("{0:00}:{1:00}", minunts, seconds);
            yield return new WaitForEndOfFrame();
        }
        _text.color = lastColor;
        _workingCorutine = false;
        isDoneTimer = true;
    }

}
