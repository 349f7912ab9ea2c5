/*
 * Resizes the main and banner panels to leave room for a banner ad. It keeps a static list of
 * canvases sorted by sortingOrder, so the window brought forward last is on top. SetToFront adds a
 * canvas and gives it the highest order, and Remove drops one and recomputes TopCanvas at the end
 * of the frame. Every sort renumbers the orders 0 to n-1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public RectTransform bannerPanel;
	public RectTransform mainPanel;
	public RectTransform background;

	bool isResized;

	RectTransform canvas;

	public float ScreenSizeDelta {
		get {
			// Canvas units per screen pixel, taken from the root canvas height.
			return canvas.sizeDelta.y / Screen.height;
		}
	}

	public float bannerHeight {
		get {
			// For example, density 2 and a ratio of 0.5 give 50 × 2 × 0.5 = 50 canvas units.
			return this.bannerSizeInDP * AndroidScreenInfo.Density * this.ScreenSizeDelta;
		}
	}

	float bannerSizeInDP {
		get { return 50.0f; } 
	}

	static List<Canvas> canvases = new List<Canvas>();
	public static List<Canvas> Canvases {
		get { return canvases; }
	}

	static Canvas topCanvas;
	public static Canvas TopCanvas {
		get { return topCanvas; }
		private set { topCanvas = value; }
	}

	bool useBanner
	{
		get { return AdsManager.Instance != null && Application.internetReachability != NetworkReachability.NotReachable && !AppInfo.Instance.proVersion; }
	}

	static UIManager instance;
	public static UIManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<UIManager>();
			}

			return instance;
		}
	}

	void Awake()
	{
		// Calling Update here applies the banner layout before the first frame is drawn.
		canvas = transform.root as RectTransform;
		Update();
	}

	void Start() {
	}

	void Update() {
		// isResized limits the resize to once; while banners are not in use, the check repeats
		// every frame.
		if (useBanner && !isResized) {
			mainPanel.pivot = new Vector2(0.5f, 1);
			// The top pivot keeps the main panel's top edge in place while it shrinks by the
			// banner height. The banner's bottom pivot grows it up from the bottom edge.
			mainPanel.sizeDelta = new Vector2(0, -this.bannerHeight);

			bannerPanel.pivot = new Vector2(0.5f, 0);
			bannerPanel.sizeDelta = new Vector2(0, this.bannerHeight);

			isResized = true;
		}
	}

	public static void SetToFront(Canvas window) {
		// Destroyed canvases compare equal to null in Unity, so this drops windows that no longer
		// exist.
		canvases.RemoveAll(x => x == null);
		canvases.TrimExcess();

		if (!canvases.Contains(window))
		{
			canvases.Add(window);
		}

		SortCanvases();

		// Example: orders 0, 1, 2 with the window at 1. The window gets 3, and the second sort
		// moves it last and renumbers the list 0, 1, 2.
		if (window != canvases[canvases.Count - 1])
			window.sortingOrder = canvases[canvases.Count-1].sortingOrder + 1;

		SortCanvases();

		// FindLast with an always-true test returns the last canvas, or null if the list is empty.
		TopCanvas = canvases.FindLast(x => true);
	}
	private static void SortCanvases()
	{
		if (canvases.Count > 0)
		{
			canvases.Sort(delegate (Canvas x, Canvas y)
			{
				if (x.sortingOrder > y.sortingOrder)
					return 1;
				else if (x.sortingOrder < y.sortingOrder)
					return -1;

				return 0;
			});

			for (int i = 0; i < canvases.Count; i++)
			{
				canvases[i].sortingOrder = i;
			}
		}
	}

	public static bool isTopWindow(Canvas window) {
		return window == TopCanvas;
	}

	public static void Remove(Canvas window) {
		canvases.Remove(window);

		SortCanvases();

		UIManager.Instance.StartCoroutine(UIManager.Instance.GetTopWindow());
	}

	public IEnumerator GetTopWindow() {

		// We wait for the end of the frame so that the canvases' sortingOrder would update before we set TopWindow.
		yield return new WaitForEndOfFrame();
		SortCanvases();
		TopCanvas = canvases.FindLast(x => true);
	}
}
