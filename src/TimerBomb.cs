/*
 * Shows the BaseQuest countdown as mm:ss and can animate a time penalty. DecreaseTime pauses the
 * quest timer, runs the time down in red, then resumes it. StatusDoneCorutineTimer reports whether
 * such a penalty is running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TimerBomb : MonoBehaviour
{
    private Text _text;
    private float timeDefault;
    private BaseQuest _baseQuest;
    private float _lastTime;
    private bool _workingCorutine;
    private bool isDoneTimer = true;

    private void Awake()
    {
        _baseQuest = FindObjectOfType<BaseQuest>();
        _text = GetComponent<Text>();
        timeDefault = _baseQuest.time;
        // The quest timer stays paused until OnEnable resumes it.
        _baseQuest.PauseTimer();
    }

    private void OnEnable()
    {
        _workingCorutine = false;
        var time = _baseQuest.time;

        // Seconds are rounded up before splitting: 75.3 shows as 01:16.
        int minunts = Mathf.CeilToInt(time) / 60;
        int seconds = Mathf.CeilToInt(time) % 60;
        _text.text = string.Format("{0:00}:{1:00}", minunts, seconds);
        _baseQuest.ContinueTimer();
    }

    // Update is called once per frame
    private void Update()
    {
        if (_workingCorutine)
        {
            _lastTime = 0f;
            return;
        }

        // The text is rebuilt only once the time is at least one second from the value last shown;
        // the 0 stored while a penalty is flagged forces a refresh afterwards.
        if (Mathf.Abs(_lastTime - _baseQuest.time) >= 1)
        {
            var time = _lastTime = _baseQuest.time;
            int minunts = Mathf.CeilToInt(time) / 60;
            int seconds = Mathf.CeilToInt(time) % 60;
            _text.text = string.Format("{0:00}:{1:00}", minunts, seconds);

            // At zero the component turns itself off; DecreaseTime or enabling it again clears
            // _workingCorutine.
            if (time <= 0)
            {
                enabled = false;
                _workingCorutine = true;
            }
        }
    }

    public bool StatusDoneCorutineTimer
    {
        get { return isDoneTimer; }
    }

    public IEnumerator DecreaseTime(float deltaTime)
    {
        isDoneTimer = false;
        var lastColor = _text.color;


        // Clamped at zero, so a 15-second penalty with 10 seconds left ends at 0.
        float endValue = _baseQuest.time - deltaTime;
        if (endValue < 0)
        {
            endValue = 0;
        }

        _baseQuest.PauseTimer();
        _text.color = Color.red;
        // Time falls by 10 seconds per scaled second, so a 15-second penalty takes about 1.5
        // seconds; the loop stops once within 0.1 of the target.
        while (Mathf.Abs(_baseQuest.time - endValue) >= .1f)
        {
            _baseQuest.time = Mathf.MoveTowards(_baseQuest.time, endValue, Time.deltaTime * 10);

            //update display
            int minunts = Mathf.CeilToInt(_baseQuest.time) / 60;
            int seconds = Mathf.CeilToInt(_baseQuest.time) % 60;
            _text.text = string.Format("{0:00}:{1:00}", minunts, seconds);

            yield return new WaitForEndOfFrame();
        }

        _text.color = lastColor;
        _baseQuest.ContinueTimer();
        _workingCorutine = false;
        // SimonGame accepts clicks again once this is true.
        isDoneTimer = true;
    }

    public void SetNewTime(float newTime)
    {
        // Also replaces the stored default time.
        _baseQuest.time = timeDefault = newTime;
        int minunts = Mathf.CeilToInt(_baseQuest.time) / 60;
        int seconds = Mathf.CeilToInt(_baseQuest.time) % 60;
        _text.text = string.Format("{0:00}:{1:00}", minunts, seconds);
    }
}
