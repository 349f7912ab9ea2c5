/*
 * Stores each child Graphic's colour in Awake. Every frame it scales that colour's alpha by 0.5 +
 * cos(t·speed)/2, which swings between 0 and 1. It uses unscaled time, so the blinking goes on
 * when Time.timeScale is 0. OnDestroy writes the stored colours back, skipping graphics already
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Blinks the images of the bar it is added to; removing it restores their colours.
/// </summary>
public class BarBlinking : MonoBehaviour
{
    public float speed = 6f;

    private Graphic[] _graphics;
    private Color[] _colors;
    private float _time;

    void Awake()
    {
        _graphics = GetComponentsInChildren<Graphic>();
        _colors = new Color[_graphics.Length];
        for (int i = 0; i < _graphics.Length; i++)
            _colors[i] = _graphics[i].color;
    }

    void Update()
    {
        _time += Time.unscaledDeltaTime;
        float alpha = 0.5f + Mathf.Cos(_time * speed) / 2f;
        for (int i = 0; i < _graphics.Length; i++)
            if (_graphics[i])
                _graphics[i].color = new Color(_colors[i].r, _colors[i].g, _colors[i].b, _colors[i].a * alpha);
    }

    void OnDestroy()
    {
        for (int i = 0; i < _graphics.Length; i++)
            if (_graphics[i])
                _graphics[i].color = _colors[i];
    }
}
