/*
 * Describes where a notification panel anchors, how large it is, and which direction it slides in
 * from. Each static preset builds a new instance on every read, so changing one returned object
 * does not affect later reads.
 */
using UnityEngine;

public class UINotificationParameters {

	/// <summary>
	/// Each anchor is centered horizontally and sets the vertical edge the panel touches.
	/// </summary>
	public enum NotificationAchor {
		TOP,
		MIDDLE,
		BOTTOM
	}

	/// <summary>
	/// The FROM values start the panel one panel size away on that side; NONE and ALPHA start it in
	/// place.
	/// </summary>
	public enum AnimationType {
		NONE,
		FROMTOP,
		FROMLEFT,
		FROMRIGHT,
		FROMBOTTOM,
		ALPHA
	}

	public NotificationAchor anchoredTo;
	public AnimationType startAnim;
	/// <summary>
	/// Width and height in canvas units, copied into the panel's sizeDelta.
	/// </summary>
	public Vector2 size;

	public UINotificationParameters(Vector2 size, NotificationAchor anchoredTo, AnimationType startAnim) {
		this.size = size;
		this.anchoredTo = anchoredTo;
		this.startAnim = startAnim;
	}

	public static UINotificationParameters TopSmall {
		get { return new UINotificationParameters(new Vector2(400, 100), NotificationAchor.TOP, AnimationType.FROMTOP); }
	}
	public static UINotificationParameters TopBig {
		get { return new UINotificationParameters(new Vector2(400, 200), NotificationAchor.TOP, AnimationType.FROMTOP); }
	}

	public static UINotificationParameters BottomSmall {
		get { return new UINotificationParameters(new Vector2(400, 100), NotificationAchor.BOTTOM, AnimationType.FROMBOTTOM); }
	}
	public static UINotificationParameters BottomBig {
		get { return new UINotificationParameters(new Vector2(400, 200), NotificationAchor.BOTTOM, AnimationType.FROMBOTTOM); }
	}

	public static UINotificationParameters MiddleSmall {
		get { return new UINotificationParameters(new Vector2(400, 100), NotificationAchor.MIDDLE, AnimationType.NONE); }
	}
	public static UINotificationParameters MiddleBig {
		get { return new UINotificationParameters(new Vector2(400, 200), NotificationAchor.MIDDLE, AnimationType.NONE); }
	}
}
