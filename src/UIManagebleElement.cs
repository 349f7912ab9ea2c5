/*
 * Tags a UI object with the identifiers GTAUIManager matches on uiType when looking up buttons.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIManagebleElement : MonoBehaviour
{
    public UIElementType type;
    public UIElement uiType;
}
