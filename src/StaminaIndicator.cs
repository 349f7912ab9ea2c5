/*
 * Each frame sets the Image's fill to the player's stamina divided by its maximum, looking up the
 * tagged Player character until one is found.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// HUD bar: fills its Image with the player's share of stamina.
/// </summary>
public class StaminaIndicator : MonoBehaviour
{
    private GTAThirdPersonCharacter _character;
    private Image _image;

    void Awake()
    {
        _image = GetComponent<Image>();
    }

    void Update()
    {
        // The lookup is retried every frame, so a player that appears later is still picked up.
        if (_character == null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player == null)
                return;
            _character = player.GetComponent<GTAThirdPersonCharacter>();
            if (_character == null)
                return;
        }
        // For example, 25 stamina of 100 fills a quarter of the bar.
        _image.fillAmount = _character.staminaParam / _character.staminaMaxParam;
    }
}
