/*
 * Pulses the opacity of every Image and Text under this object and puts their colors back when it
 * is disabled. Awake caches the child graphics with their starting colors, FixedUpdate rewrites
 * only the alpha of each from a shared cosine timer, and OnDisable restores the cached colors by
 * matching index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class FlashingImage : MonoBehaviour
{
    private Image[] _subImages = new Image[0];
    private Text[] _subTexts = new Text[0];

    private float _time;
    private Color[] _initialImageColors;
    private Color[] _initialTextColors;

    private float _imageFlashingFrequency = 4.5F;

    void Awake()
    {
        _subImages = GetComponentsInChildren<Image>();
        _subTexts = GetComponentsInChildren<Text>();

        _initialImageColors = new Color[_subImages.Length];
        for (var i = 0; i < _subImages.Length; i++)
        {
            _initialImageColors[i] = _subImages[i].color;
        }
        _initialTextColors = new Color[_subTexts.Length];
        for (var i = 0; i < _subTexts.Length; i++)
        {
            _initialTextColors[i] = _subTexts[i].color;
        }
    }

    void FixedUpdate()
    {
        foreach (Image image in _subImages)
        {
            // Alpha = 0.5 + cos(4.5·t)/2, sweeping from 1 to 0 and back every 2π/4.5 ≈ 1.4 s; at t
            // = 0 it is 1.
            image.color = new Vector4(image.color.r, image.color.g, image.color.b, 0.5F + Mathf.Cos(_time * _imageFlashingFrequency) / 2F);
        }
        foreach (Text text in _subTexts)
        {
            text.color = new Vector4(text.color.r, text.color.g, text.color.b, 0.5F + Mathf.Cos(_time * _imageFlashingFrequency) / 2F);
        }
        // _time is not reset on disable, so re-enabling resumes mid-cycle.
        _time += Time.fixedDeltaTime;
    }

    void OnDisable()
    {
        for(var i = 0; i < _subImages.Length; i++)
        {
            _subImages[i].color = _initialImageColors[i];
        }
        for (var i = 0; i < _subTexts.Length; i++)
        {
            _subTexts[i].color = _initialTextColors[i];
        }
    }
}
