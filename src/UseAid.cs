/*
 * Drives a first-aid button. A click spends one kit to restore the player's health, or, with no
 * kits, offers a rewarded video that grants _addOnAdsAmount kits when it completes. Update
 * switches the button between showing the kit count and showing an ads icon. The player's
 * CharInventory is found by the Player tag and the lookup is retried on enable, on click and each
 * frame until it succeeds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UseAid : MonoBehaviour
{
  private CharInventory _characterInventory;
  [SerializeField]
  private Image _amountImage;
  [SerializeField] private Sprite _roundSprite;
  [SerializeField] private Image _adsImage;
  public bool EnableRewardVideo;
  private Text _amountText;
  [SerializeField] private int _showAmount;
  /// <summary>
  /// The same PlayerPrefs key is read by UseEnergetic, so both buttons share one stored count.
  /// </summary>
  private const string _showedAllertAmount = "ShowedAllertAmount";
  private int CurrentShowAllertAmount
  {
    get { return PlayerPrefs.GetInt(_showedAllertAmount, 0); }
    set { PlayerPrefs.SetInt(_showedAllertAmount, value); }
  }

  [SerializeField] private int _addOnAdsAmount;
  [SerializeField] private ShowADSType _showAdsType = ShowADSType.always;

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

  private void FindPlayer()
  {
    var characterObject = GameObject.FindGameObjectWithTag("Player");
    if (characterObject != null)
    {
      _characterInventory = characterObject.GetComponent<CharInventory>();
    }
  }

  private void Click()
  {
    // With no object tagged Player the click does nothing.
    if (_characterInventory == null)
    {
      FindPlayer();
      if (_characterInventory == null)
        return;
    }

    if (_characterInventory.AidKit > 0)
    {
      // A kit is used only while CurrentHealth is below Max_health multiplied by 100; otherwise
      // the click does nothing and no kit is spent.
      if (CharParameters_Kostil.inst.clf.CurrentHealth < CharParameters_Kostil.inst.Max_health * 100)
        UseAidKit();
    }
    else
    {
      // With no kits, the click stops here unless reward video is enabled, the connection check
      // passes and a rewarded video is ready.
      if (!EnableRewardVideo || !AdsManager.IsInternetConection() ||
          !AdsManager.IsReadyRewardedVideoStatic())
      {
        return;
      }

      switch (_showAdsType)
      {
        case ShowADSType.always:
           MediatorUnityAnalytics.ClickButton("RV_offer_Get_Med_Aid");
          MediatorUnityAnalytics.OfferRewardedVideo();
          // Kits are added only inside the completion callback, so nothing is granted unless
          // ShowRewardedVideo invokes it.
          AdsManager.Instance.ShowRewardedVideo(() =>
          {
            MediatorUnityAnalytics.ClickButton("RV_Get_Med_Aid");
            MediatorUnityAnalytics.ShowRewardedVideo();
            OnSuccess(true);
          });
          break;
        case ShowADSType.once:
          // While the stored count is below _showAmount, a localized confirmation dialog comes
          // first and the video starts only from its confirm callback.
          if (CurrentShowAllertAmount < _showAmount)
          {
            DialogWindowExpPoint.Show(XLocalization.Get("ads_get_aid"), () =>
            {
              MediatorUnityAnalytics.ClickButton("RV_offer_Get_Med_Aid");
              MediatorUnityAnalytics.OfferRewardedVideo();
              AdsManager.Instance.ShowRewardedVideo(() =>
              {
                MediatorUnityAnalytics.ClickButton("RV_Get_Med_Aid");
                MediatorUnityAnalytics.ShowRewardedVideo();
                OnSuccess(true);
              });
            }, null);
          }
          else
          {
            MediatorUnityAnalytics.ClickButton("RV_offer_Get_Med_Aid");
            MediatorUnityAnalytics.OfferRewardedVideo();
            AdsManager.Instance.ShowRewardedVideo(() =>
            {
              MediatorUnityAnalytics.ClickButton("RV_Get_Med_Aid");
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
      AddAidKits();
    }
  }

  private void AddAidKits()
  {
    _characterInventory.AidKit += _addOnAdsAmount;
  }

  private void UseAidKit()
  {
    _characterInventory.AidKit -= 1;
    Restore();
  }

  void Restore()
  {
    CharParameters_Kostil.inst.clf.RestoreHealth();
  }

  void Update()
  {
    if (_characterInventory == null)
    {
      FindPlayer();
      if (_characterInventory == null)
        return;
    }

    // The ads icon appears only when there are no kits and a video could be offered, matching the
    // checks in Click; otherwise the count shows.
    if (_characterInventory.AidKit > 0)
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
    // The count text is updated even when _amountImage is unassigned.
    if (_amountText != null)
      _amountText.text = _characterInventory.AidKit.ToString();
  }
}
