/*
 * Shows the gun shop panel and pauses the game while the player is inside a gun shop trigger,
 * through the static event of GunShopPlayerTrigger.
 */
using UnityEngine;

public class GunShopUIController : MonoBehaviour
{
    [SerializeField]
    Transform _uiPanel;

    void Start()
    {
        if ((_uiPanel) != null)
            _uiPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Subscribing in OnEnable and leaving in OnDisable means a disabled controller ignores
    /// triggers.
    /// </summary>
    void OnEnable()
    {
        GunShopPlayerTrigger.OnPlayerInTrigger += OnPlayerInGunShop;
    }
    void OnDisable()
    {
        GunShopPlayerTrigger.OnPlayerInTrigger -= OnPlayerInGunShop;
    }

    void OnPlayerInGunShop(bool isInGunShop)
    {
        if (_uiPanel == null)
            return;

        _uiPanel.gameObject.SetActive(isInGunShop);
        AppInfo.Instance.Pause = isInGunShop;


        // Reported on every event, including leaving the shop.
        MediatorUnityAnalytics.OpenGunshop(AchievementsManager.CurrentLvl, AchievementsManager.CurrentGold);
    }
}
