/*
 * Every frame, including in the editor, shows the horizontal panel on landscape screens and the
 * vertical panel on portrait ones. On a square screen both panels are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class OrientationAlignment : MonoBehaviour
{
    public GameObject horizontalPanel;
    public GameObject verticalPanel;

    void Update()
    {
        horizontalPanel.SetActive(Screen.height < Screen.width);
        verticalPanel.SetActive(Screen.height > Screen.width);
    }
}
