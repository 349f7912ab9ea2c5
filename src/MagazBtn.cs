/*
 * Toggles the magaz panel and shows an interstitial ad through AdsManager only when the panel
 * opens, never when it closes.
 */
using UnityEngine;

public class MagazBtn : MonoBehaviour
{
    public Transform magaz;
    void Start()
    {
        
    }
    public void OnClick()
    {
        magaz.gameObject.SetActive(!magaz.gameObject.activeSelf);
        if (magaz.gameObject.activeSelf)
        {
            AdsManager.Instance.ShowInterstitial();
        }
    }
}
