/*
 * Stacks the child BarrelElement cells in a vertical column centred on the barrel, and Play starts
 * them all spinning for one random time in seconds, which it returns.
 */
using UnityEngine;

public class Barrel : MonoBehaviour
{
    public float cellSize;
    public float offset;

    BarrelElement[] barrelElements;
    public float BarrelSize;

	// Use this for initialization
	void Start ()
	{
	    barrelElements = GetComponentsInChildren<BarrelElement>();

	    BarrelSize = cellSize * barrelElements.Length + offset * (barrelElements.Length - 1);

	    for (int i = 0; i < barrelElements.Length; i++)
	    {
	        barrelElements[i].GetComponent<RectTransform>().sizeDelta = new Vector2(cellSize, cellSize);
	        // j centres the column: with five cells, cellSize 100 and offset 10, BarrelSize is 540
	        // and the cells sit at -220, -110, 0, 110 and 220.
	        int j = i - barrelElements.Length / 2;

	        var modY = j*(cellSize + (i == 0 && i == barrelElements.Length - 1 ? 0f :  offset));

	        barrelElements[i].GetComponent<RectTransform>().localPosition = new Vector2(0, modY);
	    }
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public float Play()
    {
        var spinTime = Random.Range(0.5f, 7f);
        foreach (var barrelElement in barrelElements)
        {
            barrelElement.Play(spinTime);
        }

        return spinTime;
    }
}
