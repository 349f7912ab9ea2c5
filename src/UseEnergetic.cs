/*
 * Drives an energy-drink button. A click spends one drink to refill the player's stamina to its
 * maximum, or, with no drinks, offers a rewarded video that grants _addOnAdsAmount drinks. Update
 * shows either the drink count or an ads icon each frame. The player's CharInventory is looked up
 * by the Player tag on enable, on click and every frame until it is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class UseEnergetic : MonoBehaviour
{
  private CharInventory _characterInventory;
  [SerializeField] private Image _amountImage;
  [SerializeField] private Sprite _roundSprite;
  [SerializeField] private Image _adsImage;

  private Text _amountText;
  public bool EnableRewardVideo;
  [SerializeField] private int _showAmount;
  /// <summary>
  /// This key is also used by UseAid, so the stored count is shared between the two buttons.
  /// </summary>
  private const string _showedAllertAmount = "ShowedAllertAmount";
  [SerializeField] private int _addOnAdsAmount;
  [SerializeField] private ShowADSType _showAdsType = ShowADSType.always;

  private int CurrentShowAllertAmount
  {
    get { return PlayerPrefs.GetInt(_showedAllertAmount, 0); }
    set { PlayerPrefs.SetInt(_showedAllertAmount, value); }
  }

  void Start()
  {
    GetComponent<Button>().onClick.AddListener(Click);
    _amountText = GetComponentInChildren<Text>();
  }

  void OnEnable()
  {
    FindPlayer();
  }

  void OnDestroy()
  {
    GetComponent<Button>().onClick.RemoveAllListeners();
  }

  void FindPlayer()
  {
    var characterObject = GameObject.FindGameObjectWithTag("Player");
    if (characterObject != null)
    {
      _characterInventory = characterObject.GetComponent<CharInventory>();
    }
  }

  void Click()
  {
    // With no object tagged Player the click does nothing.
    if (_characterInventory == null)
    {
      FindPlayer();
      if (_characterInventory == null)
        return;
    }

    if (_characterInventory.EnergyDrink > 0)
    {
      // A drink is spent only when stamina is below Max_stamina. For example, with Max_stamina 100
      // and stamina 40, one drink is used and stamina becomes 100, while at 100 nothing changes.
      if (CharParameters_Kostil.inst.tpc.staminaParam < CharParameters_Kostil.inst.Max_stamina)
      {
        _characterInventory.EnergyDrink -= 1;
        CharParameters_Kostil.inst.tpc.staminaParam = CharParameters_Kostil.inst.Max_stamina;
      }
    }
    else
    {
      // With no drinks, nothing happens unless reward video is enabled, the connection check
      // passes and a video is ready.
      if (!EnableRewardVideo || !AdsManager.IsInternetConection() ||
          !AdsManager.IsReadyRewardedVideoStatic())
      {
        return;
      }

      switch (_showAdsType)
      {
        case ShowADSType.always:
          // Unlike the aid button, no offer events are logged before the video; the completion
          // callback logs and grants the drinks.
          AdsManager.Instance.ShowRewardedVideo(() =>
          {
            MediatorUnityAnalytics.ClickButton("RV_Get_Enegry_Drink");
            MediatorUnityAnalytics.ShowRewardedVideo();
            OnSuccess(true);
            
          });
          break;
        case ShowADSType.once:
          // Below _showAmount, a localized dialog is shown first and the video plays from its
          // confirm callback.
          if (CurrentShowAllertAmount < _showAmount)
          {
            DialogWindowExpPoint.Show(XLocalization.Get("ads_get_energy_drink"), () =>
            {
              AdsManager.Instance.ShowRewardedVideo(() =>
              {
                MediatorUnityAnalytics.ClickButton("RV_Get_Enegry_Drink");
                MediatorUnityAnalytics.ShowRewardedVideo();
                OnSuccess(true);
              });
              
            }, null);
          }
          else
          {
            AdsManager.Instance.ShowRewardedVideo(() =>
            {
              MediatorUnityAnalytics.ClickButton("RV_Get_Enegry_Drink");
              MediatorUnityAnalytics.ShowRewardedVideo();
              OnSuccess(true);
            });
          }

          break;
        default:
          break;
      }
    }
  }

  private void OnSuccess(bool success)
  {
    if (success)
    {
      AddEnergetic();
    }
  }

  private void AddEnergetic()
  {
    _characterInventory.EnergyDrink += _addOnAdsAmount;
  }

  private void UseEnergeticKit()
  {
    _characterInventory.EnergyDrink -= 1;
    Restore();
  }

  void Restore()
  {
    CharParameters_Kostil.inst.tpc.staminaParam = CharParameters_Kostil.inst.Max_stamina;
  }

  void Update()
  {
    if (_characterInventory == null)
    {
      FindPlayer();
      if (_characterInventory == null)
        return;
    }

    // Same rule as Click: the ads icon shows only when there are no drinks and a video is
    // available.
    if (_characterInventory.EnergyDrink > 0)
    {
      ShowAmount();
    }
    else if(!EnableRewardVideo || !AdsManager.IsInternetConection() ||
            !AdsManager.IsReadyRewardedVideoStatic())
    {
      ShowAmount();
    }
    else
    {
      ShowAdsImage();
    }
  }

  private void ShowAdsImage()
  {
    if (_amountImage != null)
    {
      _amountImage.gameObject.SetActive(false);
      _adsImage.gameObject.SetActive(true);
    }
  }

  private void ShowAmount()
  {
    if (_amountImage != null)
    {
      _amountImage.gameObject.SetActive(true);
      _adsImage.gameObject.SetActive(false);
    }
    // The text shows the drink count and is refreshed every frame.
    if (_amountText != null)
      _amountText.text = _characterInventory.EnergyDrink.ToString();
  }
  
}
