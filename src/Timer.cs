/*
 * Coroutine timer that calls timerHendler every timeMS milliseconds until it has fired count
 * times. newTimer sets the interval and the count and resets the counter; start then begins a
 * chain of Tick coroutines, each scheduling the next.
 */
using UnityEngine;
using System.Collections;

public class Timer : MonoBehaviour
{
	public delegate void Func (Timer target);

	int counter = 0;
	bool _pause = false;

	int count;
	int timeMS;

	public Func timerHendler;

	public void newTimer (int _count,int _timeMS)
	{
		counter = 0;
		count = _count;
		timeMS = _timeMS;
	}

	public void start ()
	{
		if (counter < count) {
			StartCoroutine (Tick (count, timeMS));
		}
	}

	public void stop ()
	{
		counter = 1;
		_pause = true;
	}

	IEnumerator Tick (int count, int timeMS)
	{
		counter++;
		yield return new WaitForSeconds (timeMS / 1000f);
		if (!_pause) {
            timerHendler(this);
			if (counter >= count) yield break;
			StartCoroutine (Tick (count, timeMS));
		} else {
			counter--;
			_pause = false;
			yield break;
		}
	}

	public void pause ()
	{
		_pause = true;
	}
}
