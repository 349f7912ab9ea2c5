using UnityEngine;

namespace Quest.Racing
{
    /// <summary>
    /// Marks a car taking part in a race; the player may not get into it.
    /// </summary>
    public class CarRacing : MonoBehaviour
    {
    }
}
