using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An NPC's dialogue: the player entering its trigger opens TalkingUI, which shows the steps one
/// by one; after the last step the talk ends.
/// </summary>
public class TalkingWithNPC : MonoBehaviour
{
    [Serializable]
    public class TalkingStep
    {
        public string message;
    }

    [Serializable]
    public class TalkingStepEvent : UnityEvent<TalkingStep> { }

    public TalkingStep[] steps;

    public UnityEvent OnStartTalking = new UnityEvent();
    public UnityEvent OnEndTalking = new UnityEvent();
    public TalkingStepEvent OnNextStep = new TalkingStepEvent();

    private int _step = -1;
    private bool _talking;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
            StartTalking();
    }

    public void StartTalking()
    {
        if (_talking)
            return;
        _talking = true;
        _step = -1;
        TalkingUI.Show();
        OnStartTalking.Invoke();
        NextStep();
    }

    public void NextStep()
    {
        if (!_talking)
            return;
        _step++;
        if (_step < steps.Length)
        {
            OnNextStep.Invoke(steps[_step]);
        }
        else
        {
            _talking = false;
            OnEndTalking.Invoke();
        }
    }
}
