using UnityEngine;

/// <summary>
/// Arrow of the given colour over an NPC the quest points at; it goes with the component.
/// </summary>
public class TargetArrowNPC : MonoBehaviour
{
    public JoinArrow.ColorArrow type;

    private GameObject _arrow;

    void Start()
    {
        _arrow = new GameObject("TargetArrow_" + type);
        _arrow.transform.SetParent(transform, false);
        _arrow.transform.localPosition = Vector3.up * 2.5f;
        _arrow.AddComponent<MeshRenderer>().material.color = type == JoinArrow.ColorArrow.RED ? Color.red : Color.green;
    }

    void OnDestroy()
    {
        if (_arrow)
            Destroy(_arrow);
    }
}
