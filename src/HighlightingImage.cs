using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Added at runtime to pulse a green outline on a button; the outline is made on each enable and
/// removed on each disable (and with this component).
/// </summary>
public class HighlightingImage : MonoBehaviour
{
    private float _time;

    NicerOutline _nicerOutline;
    float _imageFlashingFrequency = 10f;

    void OnEnable()
    {
        _nicerOutline = gameObject.AddComponent<NicerOutline>();
        _nicerOutline.effectColor = new Color(0, 1, 0, 1);
        _nicerOutline.effectDistance = new Vector2(2, -2);
    }

    private void FixedUpdate()
    {
        // Alpha follows 0.5 + cos(t·10)/2, swinging between 0 and 1 about every 0.63 s.
        _nicerOutline.effectColor = new Vector4(_nicerOutline.effectColor.r, _nicerOutline.effectColor.g, _nicerOutline.effectColor.b, 0.5f + Mathf.Cos(_time * _imageFlashingFrequency) / 2f);
        _time += Time.fixedDeltaTime;
    }
    private void OnDisable()
    {
        Destroy(_nicerOutline);
    }
}
