/*
 * Scrolls this renderer's texture upward by one unit per second of physics time, and wraps it back
 * to zero once it passes 1.
 */
using UnityEngine;

public class MoveYhisMaterial : MonoBehaviour {
	Material arrow;

	void Start(){
		arrow = GetComponent<Renderer>().material;
		arrow.mainTextureOffset = new Vector2(0, 0);
	}

	void FixedUpdate () {
		if (arrow.mainTextureOffset.y > 1) {
			arrow.mainTextureOffset = new Vector2(0, 0);
		}
		else {
			arrow.mainTextureOffset = new Vector2 (0, arrow.mainTextureOffset.y + Time.fixedDeltaTime);
		}
	}
}
