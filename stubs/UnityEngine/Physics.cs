// PLACEHOLDER (to be replaced): Physics.
namespace UnityEngine
{
    public static class Physics
    {
        internal static void Step() { }
        internal static void ClearPairs() { }
    }
    public class Collider : Component { }
    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }
}
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { internal static void StepAll() { } }
}
