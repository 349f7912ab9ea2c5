using UnityEngine;

/// <summary>
/// The character's aid kits and energy drinks.
/// </summary>
public class CharInventory : MonoBehaviour
{
    [SerializeField]
    private int _aidKit;
    [SerializeField]
    private int _energyDrink;

    public int AidKit
    {
        get { return _aidKit; }
        set { _aidKit = Mathf.Max(0, value); }
    }

    public int EnergyDrink
    {
        get { return _energyDrink; }
        set { _energyDrink = Mathf.Max(0, value); }
    }
}
