using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One blink of a button: enabling it lights the image, which goes back after _blinkTime, and the
/// component then disables itself.
/// </summary>
public class SelectImage : MonoBehaviour
{
    [SerializeField]
    private float _blinkTime = 0.5f;
    [SerializeField]
    private Color _selectColor = Color.yellow;

    private Image _image;
    private Color _color;
    private float _timeLeft;

    void Awake()
    {
        _image = GetComponent<Image>();
        if (_image)
            _color = _image.color;
    }

    void OnEnable()
    {
        _timeLeft = _blinkTime;
        if (_image)
            _image.color = _selectColor;
    }

    void Update()
    {
        _timeLeft -= Time.unscaledDeltaTime;
        if (_timeLeft <= 0)
            enabled = false;
    }

    void OnDisable()
    {
        if (_image)
            _image.color = _color;
    }
}
