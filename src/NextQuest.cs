/*
 * Lets a UI button skip the active quest: a click completes it, then writes back the character's
 * fly, climb and pickup flags. At start it waits for the tagged player and its
 * GTAThirdPersonCharacter and copies those flags once; the restore runs only after that copy
 * exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NextQuest : MonoBehaviour
{
    /// <summary>
    /// Snapshot of the character's ability flags, taken once when the player first becomes
    /// available.
    /// </summary>
    bool _canFly, _canClimbing, _canPickUpObjects;
    /// <summary>
    /// Set true only after the snapshot is taken; a click before then completes the quest but
    /// restores nothing.
    /// </summary>
    bool _stateData;

    [SerializeField] GameObject goPlayer;
    const string tagPlayer = "Player";

    // Use this for initialization
    public void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
        StartCoroutine(StoryPlayerData());
    }

    public void OnClick()
    {
        // Uses whichever BaseQuest Unity finds first; with none in the scene the click does
        // nothing.
        BaseQuest baseQuest = FindObjectOfType<BaseQuest>();
        if (baseQuest)
        {
            baseQuest.Completed(true);
            StartCoroutine(ReloadlayerData());
        }
    }

    IEnumerator StoryPlayerData()
    {
        // If goPlayer is left empty in the inspector, this polls by tag every 0.1 s; realtime
        // waits keep polling even when timeScale is 0.
        while (goPlayer == null)
        {
            yield return new WaitForSecondsRealtime(0.1f);
            goPlayer = GameObject.FindGameObjectWithTag(tagPlayer);
        }

        UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter GTATPC = goPlayer.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>();
        while (GTATPC == null)
        {
            yield return new WaitForSecondsRealtime(0.1f);
            GTATPC = goPlayer.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>();
        }

        _canFly = GTATPC.canFly;
        _canClimbing = GTATPC.canClimbing;
        _canPickUpObjects = GTATPC.CanPickUpObjects;
        _stateData = true;
    }

    IEnumerator ReloadlayerData()
    {
        if (_stateData)
        {
            // Looks up the player by tag again instead of using the field, so the flags go to
            // whichever object carries the tag at this moment.
            GameObject goPlayer = GameObject.FindGameObjectWithTag(tagPlayer);
            while (goPlayer == null)
            {
                yield return new WaitForSecondsRealtime(0.1f);
                goPlayer = GameObject.FindGameObjectWithTag(tagPlayer);
            }
            if (goPlayer)
            {
                UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter GTATPC = goPlayer.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>();

                GTATPC.canFly = _canFly;
                GTATPC.canClimbing = _canClimbing;
                GTATPC.CanPickUpObjects = _canPickUpObjects;

                _stateData = true;
            }
        }        
  
    }

}
