/*
 * Shows a stamina hint once the player's stamina falls to 20% of its maximum or below. Update
 * looks up the player and its GTAThirdPersonCharacter by tag until the player is found.
 * GTAQuestSystem quest events toggle a flag; while a quest is active and countShowing is positive,
 * the check is skipped and only the base Hint update runs. stateShowing keeps Show from repeating
 * until OnHide clears it.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

public class HintStamina : Hint
{
    public float speedBlinking = 1f;
    const string tagPlayer = "Player";

    bool stateShowing = false;
    GameObject goPlayer;

    GTAThirdPersonCharacter thirdPersonCharacter;

    bool someQuestActive = false;

    void Awake()
    {
        base.Awake();
    }

    void Start () {
        OnShow.AddListener(OnHintStartShow);
        OnHide.AddListener(OnHintHide);
        GTAQuestSystem.OnQuestStarted += OnQuestStarted;
        GTAQuestSystem.OnQuestCompleted += OnQuestCompleted;

        base.Start();
    }

    void OnQuestStarted()
    {
        someQuestActive = true;
    }

    void OnQuestCompleted(bool success)
    {
        someQuestActive = false;
    }

    void OnDestroy()
    {
        OnShow.RemoveListener(OnHintStartShow);
        OnHide.RemoveListener(OnHintHide);
        GTAQuestSystem.OnQuestStarted -= OnQuestStarted;
        GTAQuestSystem.OnQuestCompleted -= OnQuestCompleted;

        base.OnDestroy();
    }

	void Update ()
    {
        if (someQuestActive && countShowing > 0)
        {
            base.Update();
            return;
        }

        if (goPlayer == null)
        {
            goPlayer = GameObject.FindGameObjectWithTag(tagPlayer);
            if (goPlayer)
            {
                thirdPersonCharacter = goPlayer.GetComponent<GTAThirdPersonCharacter>();
            }
            else
            {
                thirdPersonCharacter = null;
            }
        }

        if (thirdPersonCharacter)
        {
            // Example: a staminaMaxParam of 150 gives onePercent 1.5, so the hint shows at a
            // stamina of 30 or less.
            float onePercent = (thirdPersonCharacter.staminaMaxParam / 100f);

            if (!stateShowing)
            {
                if (thirdPersonCharacter.staminaParam <= onePercent *20)
                {
                    stateShowing = true;
                    Show();
                }
            }
        }
        base.Update();
    }

    public void OnHintStartShow(Hint Hint)
    {}

    public void OnHintHide(Hint Hint)
    {
        stateShowing = false;
        // Hiding also disables the base Hint's imagePanel.
        imagePanel.enabled = false;
    }
}
