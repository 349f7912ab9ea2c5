/*
 * Runs the slot machine. Show opens the panel and collects the scene's barrels and cells.
 * PlayButton takes the stake from gold and spins every barrel. The coroutine started by
 * CheckElements waits for the longest spin, reads the centre-line symbols and pays per group of
 * equal symbols. Win and Lost change gold and a per-session net, winMoney, which the money events
 * pass to listeners such as quests. GetBonus grants gold at most once per calendar day.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CasinoController : MonoBehaviour
{
    public RectTransform casinoPanel;

    public event Action<int, int> OnWonMoney;
    public event Action<int, int> OnLostMoney;
    public event Action OnEnterCasino;
    public event Action OnLeaveCasino;

    BarrelElement[] allElements;
    Barrel[] barrels;

    int[] centerElementsNumbers = new int[5];

    public int startRate = 100;
    public int minRate = 50;
    public int maxRate = 500;
    private int rate;

    public event Action StartGame;
    public event Action EndGame;
    public event Action<int> OnChangeRate; 

    private float timeToCheck;

	// Use this for initialization
	void Awake ()
	{
	    // CasinoQuest reads Instance in its OnEnable, so this Awake has to run before that.
	    Instance = this;
	}

    private string winMessage = "You win money";
    private string lostMessage = "You lost money";
    private string adsMessage = "Would you watch an ad to double your winning?";

	// Use this for initialization
	void Start ()
	{
	    rate = startRate;
        //Проверка файла памяти, хотябы для BonusDate
	    if (!PlayerPrefs.HasKey("BonusDate"))
	    {
	        // Seeding the key lets GetBonus parse it on first use, and the seeded value lets the
	        // first bonus be granted.
	        PlayerPrefs.SetString("BonusDate", "2014-01-01");
	    }
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public AudioClip startSound;
    public AudioClip rollSound;
    public AudioClip errorSound;
    public AudioClip wonSound;
    public AudioClip lostSound;


    IEnumerator _checkElements(float time)
    {
        // The extra half second of real time lets the slowest barrel settle; real time matches the
        // unscaled time the cells move by.
        yield return new WaitForSecondsRealtime(time + .5f);

        var centerElements = new BarrelElement[5];
        var i = 0;
        
        //fill array of elements on center lines
        foreach (var element in allElements)
        {
            // Only cells whose y is exactly zero count as centre cells, and the array assumes five
            // of them, one per barrel.
            if (element.transform.localPosition.y == 0)
            {
                centerElements[i] = element;
                i++;
            }
        }

        //get numbers from center elements names
        i = 0;
        foreach (var element in centerElements)
        {
            centerElementsNumbers[i] = int.Parse(element.name);
            i++;
        }

        //group elements for winning combinations
        IEnumerable<IGrouping<int, int>> groups = centerElementsNumbers.GroupBy(v => v);
        foreach (var group in groups)
        {
            var gem = 0; //gem count
            if (group.Count() == 2)
            {
                // Integer division rounds the half stake down: rate 125 gives 125 + 62 = 187.
                gem = rate + rate/2;
                SoundPlayer.Instance.Play(wonSound);
            }
            else if(group.Count() == 3)
            {
                gem = rate*2;
                SoundPlayer.Instance.Play(wonSound);
            }
            else if(group.Count() == 4)
            {
                gem = rate*5;
                SoundPlayer.Instance.Play(wonSound);
            }
            else if(group.Count() == 5)
            {
                gem = rate * 20;
                SoundPlayer.Instance.Play(wonSound);
            }
            else
            {
                SoundPlayer.Instance.Play(lostSound);
            }

            if (gem > 0)
            {
                Win(gem);
            }
        }

        if (EndGame != null)
        {
            EndGame();
        }

        yield return null;
    }

    public void CheckElements(float time)
    {
        if (StartGame != null)
        {
            StartGame();
        }

        SoundPlayer.Instance.Play(startSound);
        SoundPlayer.Instance.Play(rollSound);

        StartCoroutine(_checkElements(time));
    }

    public void Show()
    {
        casinoPanel.gameObject.SetActive(true);
        // winMoney is the net of stakes and winnings since this Show and can go negative.
        winMoney = 0;
        if (OnEnterCasino != null)
        {
            OnEnterCasino();
        }
        //ищем все барабаны и элементы
        barrels = FindObjectsOfType<Barrel>();
        allElements = FindObjectsOfType<BarrelElement>();
    }

    public void Close()
    {
        casinoPanel.gameObject.SetActive(false);
        if (OnLeaveCasino != null)
        {
            OnLeaveCasino();
        }
    }

    public void AddRate()
    {
        // The bound is checked before the step; with startRate 100 and maxRate 500, steps of 25
        // stop exactly at 500.
        if (rate < maxRate)
        {
            rate += 25;
        }

        if (OnChangeRate != null)
            OnChangeRate(rate);
    }

    public void RemoveRate()
    {
        if (rate > minRate)
        {
            rate -= 25;
        }

        if (OnChangeRate != null)
            OnChangeRate(rate);
    }

    public void GetBonus()
    {
        // Formatting the date parts and parsing them back gives today at midnight. The bonus is
        // therefore compared by calendar day: a stored date from yesterday pays 500 gold, but
        // today's date pays nothing.
        var todayText = String.Format("{0:D4}-{1:D2}-{2:D2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        var today = DateTime.Parse(todayText);
        if (DateTime.Parse(PlayerPrefs.GetString("BonusDate")) < today)
        {
            AchievementsManager.AddGold(500);
            var bonusDate = String.Format("{0:D4}-{1:D2}-{2:D2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            PlayerPrefs.SetString("BonusDate", bonusDate);
        }
    }

    public void Lost(int lost)
    {
        AchievementsManager.RemoveGold(lost);
        winMoney -= lost;
        if (OnLostMoney != null)
        {
            OnLostMoney(lost, winMoney);
        }
    }

    public void Win(int win, bool increased = false)
    {
        AchievementsManager.AddGold(win);
        winMoney += win;
        if (OnWonMoney != null)
        {
            OnWonMoney(win, winMoney);
        }
        UINotification.ShowNotification(null, XLocalization.Get(winMessage) + ": " + win, 3, true, null, UINotificationParameters.TopSmall);
        // increased marks the doubled payout, so that Win call does not offer the ad again. It
        // adds the same amount a second time, which doubles the total.
        if (!increased && AdsManager.IsReadyRewardedVideoStatic())
        {
            DialogWindow.Show(XLocalization.Get(adsMessage), delegate ()
            {
                MediatorUnityAnalytics.ClickButton("RV_offer_Casino_double_reward");
                MediatorUnityAnalytics.OfferRewardedVideo();
                AdsManager.Instance.ShowRewardedVideo(delegate ()
                {
                    MediatorUnityAnalytics.ClickButton("RV_Casino_double_reward");
                    MediatorUnityAnalytics.ShowRewardedVideo();
                    Win(win, true);
                    MediatorUnityAnalytics.CasinoRewardedVideo();
                });
            });
        }
    }

    public void PlayButton()
    {
        // In debug mode a player under 100 gold gets 500 before the stake check.
        if (debug && AchievementsManager.CurrentGold < 100)
        {
            AchievementsManager.AddGold(500);
        }
        if (AchievementsManager.CurrentGold < rate)
        {
            SoundPlayer.Instance.Play(errorSound);
            return;
        }

        // The stake is taken before the spin; winnings arrive later from the check coroutine.
        Lost(rate);

        float maxPivot = 0;

        // maxPivot ends as the longest spin time of all barrels, so the check waits for the
        // slowest one.
        foreach (var barel in barrels)
        {
            var pivot = barel.Play();
            if (pivot > maxPivot)
            {
                maxPivot = pivot;
            }
        }

        CheckElements(maxPivot);
    }

    public static CasinoController Instance;

    public bool debug;
    private int winMoney;
}
