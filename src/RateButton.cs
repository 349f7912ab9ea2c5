/*
 * On click, asks through DialogWindow whether the player likes the app. Accepting opens AppInfo's
 * app URL, and declining runs an empty handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RateButton : MonoBehaviour, IPointerClickHandler {

    public void OnPointerClick(PointerEventData eventData)
    {
        DialogWindow.Show(XLocalization.Get("Did you like our app?"), Accept, Discard);
    }

    private void Accept()
    {
        Application.OpenURL(AppInfo.Instance.AppUrl);
    }

    private void Discard()
    {
    }
}
