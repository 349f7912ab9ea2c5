using UnityEngine;

/// <summary>
/// Marks a character that can fall as a ragdoll; ragdolled is true while it lies.
/// </summary>
public class RagdollHelper : MonoBehaviour
{
    public bool ragdolled;
}
