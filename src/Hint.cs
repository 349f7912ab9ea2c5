using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A hint panel: Show turns it on and raises OnShow; after showTime seconds it turns off and
/// raises OnHide. countShowing is above 0 while it shows.
/// </summary>
public class Hint : MonoBehaviour
{
    [System.Serializable]
    public class HintEvent : UnityEvent<Hint> { }

    public HintEvent OnShow = new HintEvent();
    public HintEvent OnHide = new HintEvent();

    public Image imagePanel;
    public float showTime = 4f;

    [HideInInspector]
    public int countShowing;

    private float _timeLeft;

    protected void Awake()
    {
        if (imagePanel)
            imagePanel.enabled = false;
    }

    protected void Start()
    {
    }

    protected void Update()
    {
        if (countShowing > 0)
        {
            _timeLeft -= Time.deltaTime;
            if (_timeLeft <= 0)
                Hide();
        }
    }

    protected void OnDestroy()
    {
    }

    public void Show()
    {
        countShowing++;
        _timeLeft = showTime;
        imagePanel.enabled = true;
        Debug.Log(name + " shown");
        OnShow.Invoke(this);
    }

    private void Hide()
    {
        countShowing = 0;
        imagePanel.enabled = false;
        Debug.Log(name + " hidden");
        OnHide.Invoke(this);
    }
}
