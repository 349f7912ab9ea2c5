/*
 * Every frame, in the editor too, makes the image cover its parent without distortion.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(Image), typeof(AspectRatioFitter))]
public class AutoStretchImage : MonoBehaviour
{
    private AspectRatioFitter fitter;
    private Image img;

    private void Awake()
    {
        fitter = GetComponent<AspectRatioFitter>();
        img = GetComponent<Image>();
    }

    private void Update()
    {
        img.preserveAspect = true;
        fitter.aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
        // The fitter ratio switches with screen orientation: portrait gets 100/1000 = 0.1,
        // landscape gets 2.
        if(Screen.width < Screen.height)
        {
            fitter.aspectRatio = 100.0f / 1000.0f;
        } else
        {
            fitter.aspectRatio = 2.0f;
        }
    }
}
