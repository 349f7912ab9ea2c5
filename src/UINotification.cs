/*
 * Shows a short notification loaded from a prefab in Resources. ShowNotification instantiates a
 * copy, and Setup fills in the icon and localized message and anchors the panel by preset. Setup
 * also offsets the panel by its own size in the chosen direction and tweens it back over one
 * second with an elastic ease. The notification destroys itself after a realtime delay, on a click
 * on the panel or the object, or while the left mouse button is held if hideOnClickOnScreen is
 * set. On a click it calls the click handler first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UINotification : MonoBehaviour, IPointerClickHandler {
	private const string PREFAB_NAME = "UINotification";

	public RectTransform notificationPanel;

	public Image icon;
	public Text message;

	public delegate void UINotificationClickHandler();

	private UINotificationClickHandler onClick;
	private bool hideOnClickOnScreen;

	private void Update() {
		// GetMouseButton is true on every frame the button is held, so a press anywhere on screen
		// closes the notification.
		if (Input.GetMouseButton(0) && hideOnClickOnScreen) {
			Close();
		}
	}

	/// <summary>
	/// A showTime of 0 or less means the notification does not close on a timer.
	/// </summary>
	public static void ShowNotification(Sprite icon, string message, float showTime = 0, bool hideOnClickOnScreen = false, UINotificationClickHandler onClick = null, UINotificationParameters parameters = null) {
		UINotification prefab = Resources.Load<UINotification>(PREFAB_NAME);
		if (prefab != null) {
			UINotification notification = Instantiate(prefab);

			notification.Setup(icon, message, showTime, hideOnClickOnScreen, onClick, parameters);
		} else {
			Debug.LogError("[UINotification] Missing prefab");
		}
	}

	private void Setup(Sprite icon, string message, float showTime = 0, bool hideOnClickOnScreen = false, UINotificationClickHandler onClick = null, UINotificationParameters parameters = null) {
		// A null icon keeps the sprite already set in the prefab.
		if (icon != null) {
			this.icon.sprite = icon;
		}
		// The message is used as a localization key; XLocalization.Get returns the key itself when
		// there is no entry.
		this.message.text = XLocalization.Get(message);
		this.hideOnClickOnScreen = hideOnClickOnScreen;
		this.onClick = onClick;

		if (showTime > 0) {
			StartCoroutine(CloseDelayed(showTime));
		}

		// The listener captures the onClick argument passed to Setup.
		notificationPanel.GetComponent<Button>().onClick.AddListener(() => {
			if (onClick != null) {
				onClick();
			}
			Close();
		});

		// Without parameters the panel takes the small top layout that the game's notices use.
		if (parameters == null) {
			parameters = UINotificationParameters.TopSmall;
		}

		switch (parameters.anchoredTo) {
		case UINotificationParameters.NotificationAchor.TOP: {
				notificationPanel.pivot = new Vector2(0.5f, 1f);
				notificationPanel.anchorMax = new Vector2(0.5f, 1f);
				notificationPanel.anchorMin = new Vector2(0.5f, 1f);

				// A zero anchored position puts the pivot on the anchor, so the panel sits flush
				// and centered at the top, middle or bottom.
				notificationPanel.anchoredPosition = Vector3.zero;
			}
			break;

		case UINotificationParameters.NotificationAchor.MIDDLE: {
				notificationPanel.pivot = new Vector2(0.5f, 0.5f);
				notificationPanel.anchorMax = new Vector2(0.5f, 0.5f);
				notificationPanel.anchorMin = new Vector2(0.5f, 0.5f);

				notificationPanel.anchoredPosition = Vector3.zero;
			}
			break;

		case UINotificationParameters.NotificationAchor.BOTTOM: {
				notificationPanel.pivot = new Vector2(0.5f, 0);
				notificationPanel.anchorMax = new Vector2(0.5f, 0);
				notificationPanel.anchorMin = new Vector2(0.5f, 0);

				notificationPanel.anchoredPosition = Vector3.zero;
			}
			break;
        }

		// The anchors coincide, so sizeDelta here equals the panel's full size, for example 400 by
		// 100 for TopSmall.
		notificationPanel.sizeDelta = parameters.size;

		// The final resting position is stored before the start offset, and the tween at the end
		// moves back to it.
		Vector3 oldPosition = notificationPanel.position;

		switch (parameters.startAnim) {
		case UINotificationParameters.AnimationType.NONE: {
			}
			break;

		case UINotificationParameters.AnimationType.FROMBOTTOM: {
				// These offsets apply sizeDelta values, in local units, to the world position;
				// with TopSmall the panel starts 100 units above its rest point.
				notificationPanel.position = new Vector2(notificationPanel.position.x, notificationPanel.position.y - notificationPanel.sizeDelta.y);
			}
			break;

		case UINotificationParameters.AnimationType.FROMLEFT: {
				notificationPanel.position = new Vector2(notificationPanel.position.x - notificationPanel.sizeDelta.x, notificationPanel.position.y);
			}
			break;

		case UINotificationParameters.AnimationType.FROMRIGHT: {
				notificationPanel.position = new Vector2(notificationPanel.position.x + notificationPanel.sizeDelta.x, notificationPanel.position.y);
			}
			break;

		case UINotificationParameters.AnimationType.FROMTOP: {
				notificationPanel.position = new Vector2(notificationPanel.position.x, notificationPanel.position.y + notificationPanel.sizeDelta.y);
			}
			break;
		// NONE and ALPHA leave the position unchanged, so the tween below has no distance to
		// cover.
		case UINotificationParameters.AnimationType.ALPHA: {
			}
			break;
        }

		// Ignoring time scale lets the slide-in play while the game is paused at time scale 0.
		LeanTween.move(notificationPanel.gameObject, oldPosition, 1).setEase(LeanTweenType.easeOutElastic).setIgnoreTimeScale(true);
	}

	public void Close() {
		Destroy(gameObject);
	}

	IEnumerator CloseDelayed(float time) {
		// Realtime waiting closes the notification even when time scale is 0.
		yield return new WaitForSecondsRealtime(time);
		Close();
	}

	/// <summary>
	/// Handles clicks on this object's own graphics, separately from the panel's Button listener.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData) {
		if (onClick != null) {
			onClick();
		}
		Close();
	}
}
