/*
 * Every mark it creates is tracked so that ClearUI can undo a step. Copies made for a step are
 * destroyed, outline components added to real elements are removed, and elements it switched off
 * are switched on again. Arrows, taps and custom animations are also kept with their resting
 * positions in two parallel lists, and Update moves each of them along its own up axis by one
 * shared sine offset. Positions given as x and y are fractions of the screen size.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The overlay of a running short tutorial: message bar, arrows, taps, outlines, titles and extra
/// buttons. Nothing covers the highlighted element, so the real button stays clickable. The game
/// is frozen while it shows, so it animates on unscaled time.
/// </summary>
public class ShortTutorialUI : MonoBehaviour
{
    [SerializeField] private Text _message;
    [SerializeField] private RectTransform _textBar;
    [SerializeField] private RectTransform _arrowPrefab;
    [SerializeField] private RectTransform _tapPrefab;
    [SerializeField] private Text _titlePrefab;
    [SerializeField] private float _pulseFrequency = 6f;
    [SerializeField] private float _pulseAmplitude = 10f;

    /// <summary>
    /// Everything instantiated for the current step; ClearUI destroys all of it.
    /// </summary>
    private List<GameObject> _added = new List<GameObject>();
    /// <summary>
    /// _animated and _animatedBase are parallel lists: index i holds a pulsing mark and its resting
    /// position.
    /// </summary>
    private List<RectTransform> _animated = new List<RectTransform>();
    private List<Vector3> _animatedBase = new List<Vector3>();
    /// <summary>
    /// Components added onto real UI elements (outlines and their animators), removed on clear or
    /// on destroy.
    /// </summary>
    private List<Component> _outlines = new List<Component>();
    /// <summary>
    /// Real elements this overlay switched off, switched back on when the step is cleared.
    /// </summary>
    private List<GameObject> _hidden = new List<GameObject>();
    /// <summary>
    /// Accumulated unscaled seconds, which set the phase of the pulse.
    /// </summary>
    private float _time;

    public void SetMessage(string message)
    {
        _message.text = message;
    }

    public void SetTextBarPosition(float x, float y)
    {
        _textBar.anchoredPosition = new Vector2(x, y);
    }

    public void AllotUIElement(UIManagebleElement element, bool useArrow, float arrowZRotation, bool useTap, float tapZRotation,
        bool useOutline, Color outlineColor, int outlineRadius, bool animateOutline = false)
    {
        // An element that is missing or not on screen gets no marks.
        if (element == null || !element.gameObject.activeInHierarchy)
            return;
        // Arrow and tap are placed at the element's transform position and turned by their own z
        // rotation.
        Vector3 position = element.transform.position;
        if (useArrow)
            Animate(Add(_arrowPrefab, position, arrowZRotation));
        if (useTap)
            Animate(Add(_tapPrefab, position, tapZRotation));
        if (useOutline)
        {
            NicerOutline outline = element.gameObject.AddComponent<NicerOutline>();
            outline.effectColor = outlineColor;
            // The outline is offset right and down by the radius; for example, a radius of 3 gives
            // (3, -3).
            outline.effectDistance = new Vector2(outlineRadius, -outlineRadius);
            _outlines.Add(outline);
            if (animateOutline)
                _outlines.Add(element.gameObject.AddComponent<OutlineAnimator>());
        }
    }

    public void HideElement(UIManagebleElement element)
    {
        // Only an element that is active on its own is hidden and recorded, so restoring never
        // switches on an element that was already off.
        if (element == null || !element.gameObject.activeSelf)
            return;
        element.gameObject.SetActive(false);
        _hidden.Add(element.gameObject);
    }

    public Button AddButton(Button prefab, float x, float y)
    {
        // Parented to the overlay and placed at a screen fraction; for example, (0.5, 0.5) is the
        // middle of the screen.
        Button button = Instantiate(prefab, transform);
        button.gameObject.SetActive(true);
        button.transform.position = ScreenPoint(x, y);
        _added.Add(button.gameObject);
        return button;
    }

    public void AddTitle(UIElement element, string text, bool inside)
    {
        UIManagebleElement target = UIChanger.Instance.GetButtonByType(element);
        if (target == null || !target.gameObject.activeInHierarchy)
            return;
        // An inside title is parented to the target so it moves with it, and it is still destroyed
        // by ClearUI through _added.
        Text title = Instantiate(_titlePrefab, inside ? target.transform : transform);
        title.gameObject.SetActive(true);
        title.text = text;
        // An outside title sits 60 world units above the element.
        title.transform.position = target.transform.position + (inside ? Vector3.zero : Vector3.up * 60f);
        _added.Add(title.gameObject);
    }

    public void AddCustomAnimation(RectTransform prefab, float x, float y)
    {
        Animate(Add(prefab, ScreenPoint(x, y), 0));
    }

    public void ClearUI()
    {
        foreach (GameObject go in _added)
            if (go)
                Destroy(go);
        _added.Clear();
        // The pulse lists are only emptied, because their objects are already destroyed through
        // _added.
        _animated.Clear();
        _animatedBase.Clear();
        RestoreElements();
    }

    private void RestoreElements()
    {
        // Each entry is checked for null because its element may have been destroyed in the
        // meantime.
        foreach (Component outline in _outlines)
            if (outline)
                Destroy(outline);
        _outlines.Clear();
        foreach (GameObject go in _hidden)
            if (go)
                go.SetActive(true);
        _hidden.Clear();
    }

    private void OnDestroy()
    {
        // Real elements must be restored here, or they would keep the outlines and stay hidden
        // after the overlay is gone.
        RestoreElements();
    }

    private void Update()
    {
        _time += Time.unscaledDeltaTime;
        // With the defaults, a frequency of 6 radians per second gives a period of about 1.05 s,
        // and marks swing up to 10 units either way.
        float offset = Mathf.Sin(_time * _pulseFrequency) * _pulseAmplitude;
        for (int i = 0; i < _animated.Count; i++)
        {
            if (_animated[i])
                _animated[i].position = _animatedBase[i] + _animated[i].up * offset;
        }
    }

    private RectTransform Add(RectTransform prefab, Vector3 position, float zRotation)
    {
        RectTransform copy = Instantiate(prefab, transform);
        copy.gameObject.SetActive(true);
        copy.position = position;
        // Sets an absolute rotation about z, replacing any rotation the prefab had.
        copy.rotation = Quaternion.Euler(0, 0, zRotation);
        _added.Add(copy.gameObject);
        return copy;
    }

    private void Animate(RectTransform rect)
    {
        _animated.Add(rect);
        // The resting position is read here, after Add has already placed the mark.
        _animatedBase.Add(rect.position);
    }

    private Vector3 ScreenPoint(float x, float y)
    {
        // The result is in screen pixels; for example, on a 1920x1080 screen, (0.25, 0.5) gives
        // (480, 540).
        return new Vector3(Screen.width * x, Screen.height * y, 0);
    }
}
