/*
 * Keeps an energy counter in PlayerPrefs and shows it as "count / max". On start, the time since
 * the last launch is added to a stored time bank. Each whole restoreInMinutes in the bank becomes
 * one energy, and the remainder is kept. The first instance survives scene loads; later ones
 * remove only their component.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;


public class Energy : MonoBehaviour
{
    public Text label;
    public int restoreInMinutes = 30;
    public int maxEnergy = 30;
    /// <summary>
    /// Reads saved energy; on a first run, with nothing saved, it starts full at maxEnergy.
    /// </summary>
    public int startEnergy => PlayerPrefs.GetInt("energy",maxEnergy);
    private int _count;

    public int count
    {
        get => _count;
        private set
        {
            // Every write is clamped to 0..maxEnergy and saved immediately: 28 + 5 with max 30
            // stores 30.
            _count = Mathf.Clamp(value, 0, maxEnergy);
            PlayerPrefs.SetInt("energy", _count);
            PlayerPrefs.Save();     
        }
    }

    public static Energy Instance;

    private static long TimeStock
    {
        get => Int64.Parse(PlayerPrefs.GetString("timeStock", "0"));
        set => PlayerPrefs.SetString("timeStock", value.ToString());
    }
        
    private static long LastTimeLaunched
    {
        get => Int64.Parse(PlayerPrefs.GetString("lastTimeLaunch", "0"));
        set
        {
            PlayerPrefs.SetString("lastTimeLaunch", value.ToString());
            PlayerPrefs.Save();     
        }
    }

    private static long NowTimeLaunched => DateTime.Now.Ticks;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            // Destroys only this component, not its GameObject.
            Destroy(this);
        }
    }

    private void Start () {
        // Set through the field, so this load is neither clamped nor saved again.
        _count = startEnergy;
        // On a first run LastTimeLaunched is 0, so the difference is every tick since DateTime's
        // zero. That yields enough intervals to fill energy to max.
        var difference = NowTimeLaunched - LastTimeLaunched;
        TimeStock += difference;
        DateTime timeLaunched = DateTime.Now;
        LastTimeLaunched = timeLaunched.Ticks;

        TimeSpan timeStock = new TimeSpan(TimeStock);
        if (restoreInMinutes > 0)
        {
            // A 75 minute bank with restoreInMinutes 30 gives 2 energy, and the modulo on the next
            // lines leaves 15 minutes banked.
            int multipleBy = (int)timeStock.TotalMinutes / restoreInMinutes;
            if (multipleBy > 0)
            {
                ChangeEnergy(multipleBy);
                TimeSpan tempTimeSpan = new TimeSpan(0, restoreInMinutes, 0);
                TimeStock %= tempTimeSpan.Ticks;
            }
        }
        label.text = count + " / " + maxEnergy;
    }
	
	private void Update ()
	{
	    // Holding W or S changes energy by one per frame.
	    if (Input.GetKey(KeyCode.W))
	    {
	        ChangeEnergy(1);
	    }
	    if (Input.GetKey(KeyCode.S))
	    {
	        ChangeEnergy(-1);
	    }
	}
    
    public void ChangeEnergy(int amount)
    {
        // Goes through the setter, so the value is clamped and saved before the label updates.
        count = count + amount;
        label.text = count + " / " + maxEnergy;
    }
}
