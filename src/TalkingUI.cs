/*
 * Shows NPC dialogue in a single panel. Show creates the TalkingUI prefab from Resources once and
 * brings its canvas to the front. The panel then follows the TalkingWithNPC found in the scene: it
 * types out each step's localized message and closes when talking ends.
 */
using System.Collections;
using UnityEngine;
using System.Text;
using UnityEngine.UI;

public class TalkingUI : MonoBehaviour
{
    [SerializeField]
    private Text _talkingText;
    [SerializeField]
    private float _talkingSpeed = 30;

    private TalkingWithNPC _talkingWithNPC;

    private static TalkingUI _instance;

    private void Awake()
    {
        _talkingWithNPC = FindObjectOfType<TalkingWithNPC>();
    }

    private void OnEnable()
    {
        _talkingWithNPC.OnStartTalking.AddListener(OnStartTalking);
        _talkingWithNPC.OnEndTalking.AddListener(OnEndTalking);
        _talkingWithNPC.OnNextStep.AddListener(OnNextStep);
    }

    private void OnDisable()
    {
        _talkingWithNPC.OnStartTalking.RemoveListener(OnStartTalking);
        _talkingWithNPC.OnEndTalking.RemoveListener(OnEndTalking);
        _talkingWithNPC.OnNextStep.RemoveListener(OnNextStep);
    }

    private void OnStartTalking()
    {
        
    }

    private void OnEndTalking()
    {
        Close();
    }

    private void OnNextStep(TalkingWithNPC.TalkingStep step)
    {
        // A new step stops the previous typing, so two messages never interleave.
        StopAllCoroutines();
        StartCoroutine(PrintMessage(step.message));
    }

    public static void Show()
    {
        if (_instance != null)
        {
            return;
        }
        
        _instance = Instantiate(Resources.Load<TalkingUI>("TalkingUI"));
        UIManager.SetToFront(_instance.GetComponent<Canvas>());
    }

    public void NextStepButton()
    {
        _talkingWithNPC.NextStep();
    }

    private IEnumerator PrintMessage(string message)
    {
        _talkingText.text = string.Empty;

        message = XLocalization.Get(message);
        
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < message.Length; i++)
        {
            sb.Append(message[i]);
            _talkingText.text = sb.ToString();
            // Each character waits 1 / _talkingSpeed seconds; at 30 that is about 0.033 seconds,
            // so 60 characters take about 2 seconds.
            yield return new WaitForSeconds(1f / _talkingSpeed);
        }

        yield return null;
    }

    public void Close()
    {
        // Clearing _instance lets Show create a new panel later.
        _instance = null;
        UIManager.Remove(GetComponent<Canvas>());
        Destroy(gameObject);
    }
}
