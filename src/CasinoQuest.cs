/*
 * Links a BaseQuest on the same object to the casino. The quest completes successfully once the
 * session net reported by CasinoController reaches wonCount, and completes as failed when the
 * player leaves the casino.
 */
using UnityEngine;

[RequireComponent(typeof(BaseQuest))]
public class CasinoQuest : MonoBehaviour {

    private BaseQuest baseQuest;

    // Use this for initialization
    void Awake () {
        baseQuest = GetComponent<BaseQuest>();
    }

    void OnEnable()
    {
        // Uses CasinoController.Instance, so the controller's Awake must already have run.
        // OnDestroy repeats the removals, which does nothing for handlers already removed.
        CasinoController.Instance.OnWonMoney += WonMoney;
        CasinoController.Instance.OnLostMoney += LostMoney;
        CasinoController.Instance.OnLeaveCasino += LeaveCasino;
    }

    void OnDisable()
    {
        CasinoController.Instance.OnWonMoney -= WonMoney;
        CasinoController.Instance.OnLostMoney -= LostMoney;
        CasinoController.Instance.OnLeaveCasino -= LeaveCasino;
    }

    void OnDestroy()
    {
        CasinoController.Instance.OnWonMoney -= WonMoney;
        CasinoController.Instance.OnLostMoney -= LostMoney;
        CasinoController.Instance.OnLeaveCasino -= LeaveCasino;
    }

    // Update is called once per frame
    void Update () {
		
	}

    public int wonCount;

    public void WonMoney(int count, int sessionCount)
    {
        // sessionCount includes stakes: with wonCount 100 and rate 100, a stake then a 150 win
        // leaves a net of 50, so the quest stays open.
        if (sessionCount >= wonCount)
        {
            Debug.Log(sessionCount);
            baseQuest.Completed(true);
        }
    }

    public void LostMoney(int count, int sessionCount)
    {
        Debug.Log(sessionCount);
    }

    public void LeaveCasino()
    {
        baseQuest.Completed(false);
    }
}
