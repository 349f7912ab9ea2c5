/*
 * Shows a weapons hint when an NPC whose attack target is the player dies. Start attaches a
 * BarBlinking component to the StaminaIndicator object and subscribes to NPCEventMaster deaths and
 * GTAQuestSystem quest events. OnDestroy unsubscribes, checking first that the event master still
 * exists. Update looks up the player by tag only while no quest is active, then runs the base Hint
 * update. Hiding the hint destroys this component.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

public class HintWeapons : Hint
{
    public float speedBlinking = 1f;

    const string tagPlayer = "Player";

    bool stateShowing = false;
    GameObject goPlayer;

    bool someQuestActive = false;

    void Awake()
    {
        base.Awake();
    }

    void Start () {
        OnShow.AddListener(OnHintStartShow);
        OnHide.AddListener(OnHintHide);

        // FindObjectOfType returns null when no StaminaIndicator exists, so this line needs one in
        // the scene.
        Object.FindObjectOfType<StaminaIndicator>().gameObject.AddComponent<BarBlinking>();
        NPCEventMaster.Instance.OnNPCDied += OnNPCDied;
        GTAQuestSystem.OnQuestStarted += OnQuestStarted;
        GTAQuestSystem.OnQuestCompleted += OnQuestCompleted;
    }

    void OnQuestStarted()
    {
        someQuestActive = true;
    }

    void OnQuestCompleted(bool success)
    {
        someQuestActive = false;
    }

    void OnNPCDied(CharLife charLife)
    {
        AICharacter aiChar = charLife.GetComponent<AICharacter>();
        // Only deaths of enemies whose attack target was the player trigger the hint; the player is
        // looked up here too, since Update skips the lookup while a quest runs.
        if (goPlayer == null)
        {
            goPlayer = GameObject.FindGameObjectWithTag(tagPlayer);
        }
        // The match compares transforms, so it holds only when the enemy's AttackTarget is the
        // tagged player object itself.
        if (aiChar && goPlayer && aiChar.AttackTarget == goPlayer.transform && !stateShowing)
        {
            stateShowing = true;
            Show();
        }
    }

    void OnDestroy()
    {
        OnShow.RemoveListener(OnHintStartShow);
        OnHide.RemoveListener(OnHintHide);
        if (NPCEventMaster.Instance != null)
            NPCEventMaster.Instance.OnNPCDied -= OnNPCDied;
        GTAQuestSystem.OnQuestStarted -= OnQuestStarted;
        GTAQuestSystem.OnQuestCompleted -= OnQuestCompleted;
    }

	void Update ()
    {
        if (someQuestActive)
        {
            base.Update();
            return;
        }

        if (goPlayer == null)
        {
            goPlayer = GameObject.FindGameObjectWithTag(tagPlayer);
        }

        base.Update();
    }

    public void OnHintStartShow(Hint Hint)
    {}

    public void OnHintHide(Hint Hint)
    {
        Object.Destroy(this); 
        stateShowing = false;
    }
}
