/*
 * Scrolls a ScrollRect's content from top to bottom on its own, in a loop. A linear tween drives
 * the normalized vertical position, and each pass lasts longer the taller the content is relative
 * to the view.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class AutoScrollRect : MonoBehaviour {

	ScrollRect rect;
	public float scrollSpeed;
	float childSize, selfSize;
	
	// Use this for initialization
	void Start () {
		rect = GetComponent<ScrollRect>();
		childSize = LayoutUtility.GetPreferredHeight(rect.content);
        selfSize = GetComponent<RectTransform>().rect.size.y;
        LeanTween.init();
        // The duration is content height over view height over scrollSpeed: 2000 / 500 / 2 gives a
        // 2 second pass from 1 (top) to 0 (bottom). The tween starts after 0.5 s, repeats from the
        // top and ignores time scale, so it keeps running while the game is paused.
        LeanTween.value(gameObject, UpdateScrollRect,1,0, childSize/selfSize/scrollSpeed).setDelay(0.5f).setLoopClamp().setEase(LeanTweenType.linear).setIgnoreTimeScale(true).setIgnoreTimeScale(true);
    }

    private void UpdateScrollRect(float val)  {
        rect.verticalNormalizedPosition = val;
    }
}
