/*
 * An empty marker component; DestroyableObject removes it from its children on death.
 */
using UnityEngine;

public class TargetableObject : MonoBehaviour
{
}
