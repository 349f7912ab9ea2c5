using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Raises onCLick with its own Transform when its Button is clicked.
/// </summary>
public class ButtonSender : MonoBehaviour
{
    [Serializable]
    public class TransformEvent : UnityEvent<Transform> { }

    public TransformEvent onCLick = new TransformEvent();

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => onCLick.Invoke(transform));
    }
}
