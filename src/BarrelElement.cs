/*
 * Drives one reel cell. Start picks its sprite from Resources by the object's name. After
 * Barrel.Play, each Update steps the cell down one cell pitch until the spin time runs out, and
 * wraps it back to the top of the barrel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarrelElement : MonoBehaviour {


    private bool play;
    private float timeToMove;
    private Barrel barrel;
    private float barrelSize;

    void Awake()
    {
        barrel = GetComponentInParent<Barrel>();
    }

    // Use this for initialization
    void Start ()
    {
        Sprite sprite = Resources.Load<Sprite>(name);

        GetComponent<Image>().sprite = sprite;

        // The name must parse as an integer or Start throws.
        if (int.Parse(name) >=1 && int.Parse(name) <= 9)
        {
            GetComponent<Image>().sprite = Resources.Load<Sprite>("0" + name);
        }
    }
	
	// Update is called once per frame
	void Update () {
	    if (play)
	    {
	        transform.localPosition = transform.localPosition + new Vector3(0, -(barrel.cellSize + barrel.offset), 0);
	        timeToMove -= Time.unscaledDeltaTime;
	        if (timeToMove <= 0)
	        {
	            play = false;
	        }
        }

	    // With BarrelSize 540 and cellSize 100, a cell moved from -220 to -330 is below -270 and
	    // returns to 220, the top slot, so the column loops.
	    if (transform.localPosition.y < -barrel.BarrelSize / 2)
	    {
	        transform.localPosition = new Vector2(0, barrel.BarrelSize / 2 - barrel.cellSize / 2);
	    }

    }

    public void Play(float time)
    {
        play = true;
        timeToMove = time;
    }
}
