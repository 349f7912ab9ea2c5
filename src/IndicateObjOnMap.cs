using UnityEngine;

/// <summary>
/// Shows its object on the minimap with a mark of Color and Scale while enabled.
/// </summary>
public class IndicateObjOnMap : MonoBehaviour
{
    private Color _color = Color.red;
    private Vector3 _scale = Vector3.one;
    private MiniMapMark _mark;

    public Color Color
    {
        get { return _color; }
        set
        {
            _color = value;
            if (_mark != null)
                _mark.SetColor(value);
        }
    }

    public Vector3 Scale
    {
        get { return _scale; }
        set
        {
            _scale = value;
            if (_mark != null)
                _mark.SetScale(value);
        }
    }

    // The mark is asked for on the first frame, after the creator has set Color and Scale.
    void Update()
    {
        if (_mark == null)
            MiniMapMarksController.RequestMark(SetMark);
    }

    private void SetMark(MiniMapMark mark)
    {
        _mark = mark;
        _mark.Target = transform;
        _mark.SetColor(_color);
        _mark.SetScale(_scale);
    }

    void OnDisable()
    {
        if (_mark != null)
            Destroy(_mark.gameObject);
        _mark = null;
    }
}
