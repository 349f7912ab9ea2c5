/*
 * Counts the race time limit down as mm:ss on its own Text. It starts when RaceGame raises
 * OnStartRace, stops on OnEndRace, and calls RaceGame.instance.GameOver at zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quest.Racing
{
    public class RaceTimer : MonoBehaviour
    {
        public float timeInSeconds = 100f;
        private float currentTime;
        public Text text;
        private float lastTime = 0;
        private String stringTime;
        private bool isActiveTimer = false;

        private void OnEnable()
        {
            // Relies on RaceGame.instance having been set by RaceGame's Awake before this runs.
            RaceGame.instance.OnStartRace.AddListener(OnStartRacing);
            RaceGame.instance.OnEndRace.AddListener(OnStopRacing);
        }
        private void OnDisable()
        {
            RaceGame.instance.OnStartRace.RemoveListener(OnStartRacing);
            RaceGame.instance.OnEndRace.RemoveListener(OnStopRacing);        
        }

        void Awake()
        {
            text = this.GetComponent<Text>();
        }

        void Start()
        {
            // 100 seconds gives minutes 1 and seconds 40, so "01:40".
            int minunts = (int)(timeInSeconds / 60f);
            float seconds = timeInSeconds - minunts * 60;
            text.text = string.Format("{0:00}:{1:00}", minunts, seconds);
        }

        void Update()
        {
            if (isActiveTimer)
            {
                lastTime += Time.deltaTime;
                // Resetting to 0 discards the fraction past one second, so each tick takes one
                // whole second off.
                if (lastTime >= 1)
                {
                    lastTime = 0;
                    timeInSeconds -= 1;
                    // Example: 61 remaining gives minutes 1 and seconds 1, shown as "01:01".
                    int minunts = (int)(timeInSeconds / 60f);
                    float seconds = timeInSeconds - minunts * 60;
                    text.text = string.Format("{0:00}:{1:00}", minunts, seconds);
                    // GameOver raises OnEndRace, which calls OnStopRacing and halts the countdown.
                    if (timeInSeconds <= 0)
                        RaceGame.instance.GameOver();
                }
            }
        }

        public void OnStartRacing()
        {
            text.enabled = true;
            isActiveTimer = true;
        }
        public void OnStopRacing(bool state)
        {
            isActiveTimer = false;
        }
    }
}
