using UnityEngine;

/// <summary>
/// Row of stage lamps of the memory game: the first Progress lamps are lit.
/// </summary>
public class PanelLamps : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _lamps;

    public int Progress
    {
        set
        {
            for (int i = 0; i < _lamps.Length; i++)
                _lamps[i].SetActive(i < value);
        }
    }
}
