/*
 * Groups UI buttons under one panel and carries the pause and minimap flags GTAUIManager applies
 * when the panel is shown.
 */
using UnityEngine;

public class UIManageblePanel : MonoBehaviour
{
    public UIManagebleElement[] _buttons {
        // Searches the children on every read, inactive ones included, so hidden buttons are still
        // listed.
        get { return GetComponentsInChildren<UIManagebleElement>(true); }
    }
    public bool useMinimapKostil;
    public bool pauseNeeded;
}
