using System;
using UnityEngine;

/// <summary>
/// On the minimap: hands out marks, made from its mark prefab under its marks container.
/// </summary>
public class MiniMapMarksController : MonoBehaviour
{
    [SerializeField]
    private MiniMapMark _markPrefab;
    [SerializeField]
    private Transform _marksParent;

    private static MiniMapMarksController _instance;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Creates a mark and calls onCreated with it at once, already initialised; without a minimap
    /// nothing happens.
    /// </summary>
    public static void RequestMark(Action<MiniMapMark> onCreated)
    {
        if (_instance == null)
            return;
        MiniMapMark mark = Instantiate(_instance._markPrefab, _instance._marksParent);
        mark.gameObject.SetActive(true);
        mark.Init();
        onCreated(mark);
    }
}
