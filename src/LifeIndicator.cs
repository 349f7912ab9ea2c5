/*
 * Fills the Image with the player's health share on enable and every 0.1 s of unscaled time, so it
 * keeps updating while timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeIndicator : MonoBehaviour
{

    CharLife cl;

    private float _lastTime = 0;
    private Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    void OnEnable()
    {
        Work();
    }
    void Update()
    {
        _lastTime += Time.unscaledDeltaTime;
        if (_lastTime >= 0.1f)
        {
            _lastTime = 0;
            Work();
        }
    }
    /// <summary>
    /// Until a CharLife is cached, a call only looks it up on an enabled GTAThirdPersonUserControl,
    /// so the bar fills on a later call. Example: Max_health 1 and CurrentHealth 50 give 50 / 100 =
    /// 0.5.
    /// </summary>
    private void Work()
    {
        if (cl != null)
        {
            image.fillAmount = cl.CurrentHealth / (CharParameters_Kostil.inst.Max_health * 100);
        }
        else
        {
            foreach (UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonUserControl userControl in FindObjectsOfType<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonUserControl>())
            {
                if (userControl != null)
                {
                    if (userControl.enabled == true)
                    {
                        cl = userControl.GetComponent<CharLife>();
                    }
                }
            }
        }
    }
}
